/*
 * On click, shifts the food-button page by inc through ButtonManager.RefreshButtons and plays the
 * page-switch sound, even when the shift is refused.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonChangePage : MonoBehaviour, IPointerClickHandler
{
    public int inc;

    public void OnPointerClick(PointerEventData eventData)
    {
        ButtonManager.Instance.RefreshButtons(inc);

        Singleton<SoundManager>.Instance.PlaySound(SoundEnum.SWITCH_PAGE);
    }
}
