/*
 * Destroys both assigned objects when a collider tagged Player enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class destroy : MonoBehaviour {

	public GameObject cube1;
	public GameObject cube2;

	private void OnTriggerEnter(Collider other){
		if (other.tag == "Player") {
			Destroy (cube1);
			Destroy (cube2);
		}
	}
}
