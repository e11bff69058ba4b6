/*
 * Background-music player that survives scene loads and keeps the track for the current scene
 * index playing. Update replays musics[currentScene] whenever the source is idle, so ChangeScene
 * only has to stop the source and the next frame starts the new clip. SetToggleMark mutes by
 * setting the volume rather than stopping, because Update would restart a stopped source.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    private AudioSource audioSource;
    private int currentScene = 0;
    public List<AudioClip> musics;

    private float originVolume;
    private bool toggleMark = true;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.loop = true;
        // Saved so that unmuting restores the volume the source started with.
        originVolume = audioSource.volume;
    }

    private void Update()
    {
        if (!audioSource.isPlaying)
        {
            // 已经播放完对应的音乐啦
            audioSource.clip = musics[currentScene];
            audioSource.Play();
        }
    }

    public void ChangeScene(int scene)
    {
        if (currentScene == scene)
            return;
        currentScene = scene;
        if (audioSource.isPlaying) audioSource.Stop();
    }

    public void SetToggleMark(bool boToggle)
    {
        if (toggleMark == boToggle)
            return;
        toggleMark = boToggle;
        if (toggleMark)
            audioSource.volume = originVolume;
        else
            audioSource.volume = 0;
    }
}
