/*
 * On click, pauses or resumes the game according to the pause field and shows the pause canvas,
 * unless the tutorial's final step is waiting.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Pause : MonoBehaviour, IPointerClickHandler {

	public bool pause;

	public void OnPointerClick(PointerEventData eventData) {
		if (Singleton<GuideManager>.Instance.rookie_waitdone == true) {
			//如果是新手引导的最后一步，不响应暂停按钮事件
			return;
		}
		Singleton<SoundManager> .Instance .PlaySound (SoundEnum.CLICK_BUTTON);
		// pause is set per instance, so one component can act as pause and another as resume.
		Singleton<GameManager>.Instance.GamePause (pause);
		Singleton<GameManager>.Instance.ShowPauseCanvas ();
	}
}
