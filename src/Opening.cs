/*
 * Loads the Start scene in the background and activates it only when OnOpeningEnd is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Opening : MonoBehaviour {

	private AsyncOperation operation;

	void Start () {
		operation = SceneManager.LoadSceneAsync ("Start");
		operation.allowSceneActivation = false;
	}
	
	public void OnOpeningEnd () {
		operation.allowSceneActivation = true;
	}
}
