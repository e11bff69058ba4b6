/*
 * Plays a click sound, then deactivates the object that CommonTools.GetRoot returns for this
 * button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CloseGoButton : MonoBehaviour, IPointerClickHandler {

	public void OnPointerClick (PointerEventData eventData) {
		Singleton<SoundManager>.Instance.PlaySound (SoundEnum.CLICK_BUTTON);
		CommonTools.GetRoot (gameObject).SetActive (false);
	}
}
