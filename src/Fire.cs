/*
 * A fire on a cell that the player puts out by clicking. Its state starts at 2 and drops by one
 * each time the click count reaches a per-state threshold taken from EventManager, with the
 * animator's "firestate" parameter following it. At zero it notifies EventManager, destroys itself
 * and clears the parent cell's fire flag. It registers as a pauser in Start and unregisters on
 * destroy so that pausing freezes its animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Fire : MonoBehaviour, IPointerClickHandler, Pauser
{
    public Animator animator;
    private byte state;
    private int clickNum = 0;

    void Start()
    {
        // Two stages, so the fire is out after two thresholds have been reached.
        state = 2;

        animator = transform.GetComponentInChildren<Animator>();
        animator.SetInteger("firestate", state);

        Singleton<GameManager>.Instance.RegistPauser(this);

        if (!Singleton<RecordManager>.Instance.IsGuideDone(GuideEnum.GUIDE_FIRE)) {
            GuideManager.Instance.StartGuide(new FireGuide(gameObject));
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        Singleton<SoundManager>.Instance.PlaySound(SoundEnum.FIRE_CLICK);
        
        clickNum++;
        // Example: if the threshold for state 2 is 3, the third click drops the state to 1 and
        // restarts the count for the next threshold.
        if (clickNum >= Singleton<EventManager>.Instance.GetFireClickNum(state)) {
            state--;
            clickNum = 0;
            animator.SetInteger("firestate", state);
            if (state == 0) {
                Singleton<EventManager>.Instance.FireRemoved();
                // Destroy takes effect at the end of the frame, so transform.parent is still
                // readable on the next line.
                Destroy(gameObject);
                transform.parent.gameObject.GetComponent<Cell>().RemoveFireState();

                // Ends the fire guide once the fire is out; other guides are left as they are.
                if (GuideManager.Instance.fire_wait) {
                    GuideManager.Instance.ChangeFrameOutside();
                }
            }
        }
    }
    
    public void Pause(bool boPause) {
        if (boPause) {
            animator.speed = 0f;
        }
        else {
            animator.speed = 1f;
        }
    }

    void OnDestroy() {
        Singleton<GameManager>.Instance.RemovePauser(this);
    }
}
