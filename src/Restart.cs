/*
 * Plays the click sound and reloads the active scene without changing Params, replaying the same
 * level.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Restart : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundEnum.CLICK_BUTTON);

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
