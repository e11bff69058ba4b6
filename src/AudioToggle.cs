/*
 * Passes each change of the attached Toggle to AudioManager.SetToggleMark. The listener is added
 * in Start, so the starting value is not sent.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioToggle : MonoBehaviour {

	private void Start () {
		Toggle toggle = gameObject.GetComponent<Toggle> ();
		toggle.onValueChanged.AddListener ((bool ifSelect) => {
			OnAudioToggleChange(ifSelect);
		});
	}

	private void OnAudioToggleChange (bool ifSelect) {
		Singleton<AudioManager>.Instance.SetToggleMark (ifSelect);
	}
}
