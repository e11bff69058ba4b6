/*
 * Relays animation events from a customer's animator to its parent Role and adds a random start
 * delay to clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoleAnimationReceiver : MonoBehaviour
{
    private Role role;
    private Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        role = transform.parent.gameObject.GetComponent<Role>();
        animator = gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// Clearing the id here is what lets RoleManager.CheckAllRoleRemoved count a leaving slot as
    /// empty.
    /// </summary>
    void OnLeaveClipFinished()
    {
        role.DelayRemoveRole();
    }

    void OnClipStart()
    {
        StartCoroutine(DelayPlay());
    }

    IEnumerator DelayPlay()
    {
        // Freezes the animator for 0 to 0.25 seconds, so clips that start together fall out of
        // step.
        animator.speed = 0;

        float randomF = Random.value/4f;

        yield return new WaitForSeconds(randomF);

        animator.speed = 1;
    }

}
