/*
 * A chapter page arrow. It registers with the parent ChapterChoose each time it is enabled, and on
 * click it pages by inc (negative for left) and plays the page sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChapterChangeButton : MonoBehaviour, IPointerClickHandler {

	private ChapterChoose chooser;

	public int inc;


	private void Awake () {
		chooser = gameObject.GetComponentInParent<ChapterChoose> ();
	}

	private void OnEnable() {
		//注册
		chooser.RegistChapterChangeButton (this);
	}

	public void OnPointerClick (PointerEventData eventData) {
		//获取章节选择界面，调用章节翻页方法
		chooser.ChangeChapterPage (inc);
		Singleton<SoundManager>.Instance.PlaySound (SoundEnum.SWITCH_PAGE);
	}
}
