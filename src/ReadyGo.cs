/*
 * Animation-event hooks for the start countdown: play its sound, then tell GameManager it has
 * ended and remove the countdown object.
 */
using UnityEngine;

public class ReadyGo : MonoBehaviour {

	public void OnPlayStart () {
		Singleton<SoundManager>.Instance.PlaySound (SoundEnum.READY_GO);
	}

	public void OnPlayEnd () {
		Singleton<GameManager> .Instance .ReadyGoEnd ();
		Destroy (gameObject);
	}

}
