/*
 * A level page arrow. It registers with the parent ChapterChoose on enable and plays the page
 * sound on click; neither does anything else.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SectionChangeButton : MonoBehaviour, IPointerClickHandler {
	private ChapterChoose chooser;

	public int inc;


	private void Awake () {
		chooser = gameObject.GetComponentInParent<ChapterChoose> ();
	}

	private void OnEnable() {
		//注册
		chooser.RegistSectionChangeButton (this);
	}

	public void OnPointerClick (PointerEventData eventData) {
		Singleton<SoundManager>.Instance.PlaySound (SoundEnum.SWITCH_PAGE);
	}
}
