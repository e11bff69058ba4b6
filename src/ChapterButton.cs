/*
 * A chapter tab. ChapterChoose gives it a chapter and label through SetChapter, and a click makes
 * that chapter current in Params and plays a click sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChapterButton : MonoBehaviour, IPointerClickHandler {

	private Text selfButtonText;

	public int chapter {get; private set;} = 0;

	private void Awake () {
		selfButtonText = gameObject.GetComponentInChildren<Text> ();
	}

	public void OnPointerClick (PointerEventData eventData) {
		// chapter stays 0 until SetChapter runs, so an unassigned tab ignores clicks.
		if (chapter > 0 ) {
			Singleton<Params>.Instance.ChangeChapter (chapter);
			Singleton<SoundManager>.Instance.PlaySound (SoundEnum.CLICK_BUTTON);
		}
	}

	public void SetChapter (int chapter) {
		this.chapter = chapter;
		selfButtonText.text = Singleton<ResourceManager> .Instance.GetChapterNameConfig(chapter).name;
	}
}
