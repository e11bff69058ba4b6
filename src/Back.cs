/*
 * Click handler that plays the button sound, switches the music back to track 0 and loads the
 * Start scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Back : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CLICK_BUTTON);
        Singleton<AudioManager>.Instance.ChangeScene(0);
        Singleton<Params>.Instance.LoadScene("Start");
    }
}
