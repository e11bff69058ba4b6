/*
 * Starts the chosen level: plays a click sound and asks Params to load the Main scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoButton : MonoBehaviour, IPointerClickHandler {

	public void OnPointerClick(PointerEventData eventData) {
		Singleton<SoundManager> .Instance .PlaySound (SoundEnum.CLICK_BUTTON);
		Singleton<Params>.Instance.LoadScene ("Main");
	}
}
