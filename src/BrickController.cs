/*
 * Scores bricks that are hit hard by the player or by another brick, and makes the game lose when
 * the player hits an anti_brick fast enough. A coroutine started in Start freezes the brick's
 * physics once it has come to rest.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

	public class BrickController : MonoBehaviour {

    private GameManager game;
    /// <summary>
    /// Set on the first scoring hit so a brick adds score and sound only once.
    /// </summary>
    private bool isCollided;



    void Start() {
        game = GameObject.Find("GameManager").GetComponent<GameManager>();
        StartCoroutine(ObjectSleep());

    }


    //霊夢の当たり判定
    void OnCollisionEnter(Collision coll) {
        if (gameObject.tag == "Brick") {
            if ((coll.gameObject.tag == "Player" || coll.gameObject.tag == "Brick")) {
                // Checks the other body's speed, so a brick moving at 1.5 scores nothing.
                if (coll.rigidbody.velocity.magnitude > 2.0f) {
                    if(!isCollided)
                    {
                        game.mygame.addScore(1, gameObject.transform.position);
                        
						game.mygame.addSound();
                        isCollided = true;
                        // Retagging makes later hits skip both branches, and other bricks stop
                        // counting this one as a "Brick".
                        gameObject.tag = "destrbrick";
				        Debug.Log("Score+1");
                    }
				
                }
            }
            // Vibrates on any player contact, whatever the speed.
            if (coll.gameObject.tag == "Player") {
                    Handheld.Vibrate();
                }
		}
        else if(gameObject.tag == "anti_brick") {
            if (coll.gameObject.tag == "Player") {
                if (coll.rigidbody.velocity.magnitude > 1.0f) 
                {
                    game.Lose();
                }
            }
        }
        
    }
    // 重力を発生させたくない時用のスリープ関数
    // 思っているほどスリープしない
    IEnumerator ObjectSleep() {

        bool flagSleep = false;

        while (!flagSleep) {
            yield return new WaitForSeconds(5.0f);
            // Checked every five seconds; once the speed is below 0.2 the body turns kinematic and
            // the loop ends.
            if (GetComponent<Rigidbody>().velocity.magnitude < 0.2f) {
                GetComponent<Rigidbody>().isKinematic = true;
                flagSleep = true;
            }
        }
				
    }

}
