/*
 * Slides a bin between a waiting position and a target position in local space at 500 units per
 * second. Update moves it each frame once a move is requested and snaps it when it is within 0.05.
 * It only comes out while RoleManager reports a held food, but it always goes back when asked. A
 * new request reverses the direction in mid-move, because both directions share boMoving.
 */
using UnityEngine;

public class GarbageBox : MonoBehaviour
{
    public Vector3 targetPos;
    public Vector3 waitPos;
    private float speed = 500;
    private bool boMoving = false;
    private bool boOut = false;

    void Update()
    {
        if (boMoving)
        {
            if (boOut)
            {
                this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, targetPos, speed * Time.deltaTime);
                if (Vector3.Distance(this.transform.localPosition, targetPos) < 0.05f) {
                    this.transform.localPosition = targetPos;
                    boMoving = false;
                }
            }
            else
            {
                this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, waitPos, speed * Time.deltaTime);
                if (Vector3.Distance(this.transform.localPosition, waitPos) < 0.05f) {
                    this.transform.localPosition = waitPos;
                    boMoving = false;
                }
            }
        }
    }

    public void MoveToTarget() {
        // Unity's Vector3 != compares approximately, so a box already resting at the target is not
        // moved.
        if (this.transform.localPosition != targetPos) {
            if (!Singleton<RoleManager>.Instance.IsFoodPickedUp()) {
                return;
            }
            boMoving = true;
            boOut = true;
        }
    }

    public void BackToWait() {
        if (this.transform.localPosition != waitPos) {
            boMoving = true;
            boOut = false;
        }
    }

}
