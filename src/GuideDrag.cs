/*
 * Loops a drag hint. The pointer appears at startPos and waits for an animation event, then slides
 * to endPos at speed units per second. After a second event it holds for 500 ms, then starts over.
 */
using UnityEngine;

public class GuideDrag : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 endPos;
    public float speed = 200;
    private Animator animator;
    private int state = 0;
    private long holdtime = 0;

    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
        // startPos must be set before Start runs; RookieGuide assigns it right after Instantiate,
        // which is early enough.
        transform.localPosition = startPos;
        state = 1;
        animator.SetInteger("state", 1);
    }

    void Update()
    {
        if (state == 2)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPos, Time.deltaTime * speed);
            if (Vector3.Distance(transform.localPosition, endPos) <= 0.5)
            {
                transform.localPosition = endPos;
                state = 3;
                animator.SetInteger("state", 2);
            }
        }

        if (state == 4)
        {
            long s = CommonTools.GetCurrentTimeStampMilli();
            if (s - holdtime >= 500)
            {
                transform.localPosition = startPos;
                state = 1;
                animator.SetInteger("state", 1);
            }
        }
    }

    public void OnDrag1AnimFinish()
    {
        state = 2;
        // Internal and animator states differ: internal 2 uses animator 3, and internal 3 uses
        // animator 2.
        animator.SetInteger("state", 3);
    }
    
    public void onDrag2AnimFinish()
    {
        state = 4;
        holdtime = CommonTools.GetCurrentTimeStampMilli();
    }
}
