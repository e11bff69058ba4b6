/*
 * Forwards each on/off change of a UI Toggle to SoundManager's toggle mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggle : MonoBehaviour {
    // Use this for initialization
    void Start () {
        // Needs a Toggle on the same GameObject; each new value is passed straight through.
        Toggle toggle = gameObject.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener((ifSelect)=> {
            OnSoundToggleChange(ifSelect);
        });

    }
    private void OnSoundToggleChange(bool ifSelect) {
        SoundManager.Instance.SetToggleMark(ifSelect);
    }
}
