/*
 * On click, ends the current game early through the GameManager found by object name in Start,
 * then plays a click sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class End : MonoBehaviour, IPointerClickHandler {

	private GameManager gameManager;

	void Start() {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
	}

	public void OnPointerClick(PointerEventData eventData) {
		gameManager.GameForceEnd ();
		Singleton<SoundManager> .Instance.PlaySound (SoundEnum.CLICK_BUTTON);
	}
}
