/*
 * One-shot sound player that survives scene loads. PlayClip starts a clip and destroys the object
 * once the clip's length has passed, ForceStop ends it early, and OnDestroy reports back to
 * SoundManager either way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnceAudioPlayer : MonoBehaviour
{
    AudioSource audioSource;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.playOnAwake = false;
    }

    public void PlayClip(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();

        StartCoroutine(CheckClipOver(clip.length));
    }

    IEnumerator CheckClipOver(float clipLength)
    {
        // WaitForSeconds runs on scaled time, so a changed Time.timeScale stretches or shortens
        // the wait.
        yield return new WaitForSeconds(clipLength);
        Destroy(gameObject);
    }

    public void ForceStop()
    {
        audioSource.Stop();
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        Singleton<SoundManager>.Instance.OnceAudioPlayerDestroyed(this);
    }
}
