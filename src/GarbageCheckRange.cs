/*
 * Hover zone for the bin. Entering asks the bin to come out and, when food is held, tells
 * RoleManager that the pointer is over the garbage. Leaving sends the bin back and clears that
 * flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GarbageCheckRange : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GarbageBox garbageBox;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // MoveToTarget makes its own held-food check, so it is called before the early return.
        garbageBox.MoveToTarget();
        if (!Singleton<RoleManager>.Instance.IsFoodPickedUp()) {
            return;
        }
        Singleton<RoleManager>.Instance.SetGarbage(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        garbageBox.BackToWait();
        Singleton<RoleManager>.Instance.SetGarbage(false);
    }
}
