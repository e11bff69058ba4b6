/*
 * Plays sound clips by enum index, each through a newly spawned one-shot player. Each player is
 * tracked until it reports its own destruction, and all playback can be muted.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    public List<AudioClip> sounds;
    public GameObject onceAudioPlayerPrefab;

    private bool toggleMark = true;

    private List<OnceAudioPlayer> currentPlayers = new List<OnceAudioPlayer>();

    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void PlaySound(SoundEnum soundEnum)
    {
        if (!toggleMark)
        {
            return;
        }

        // Enum values with no clip in the list are ignored.
        if (sounds.Count <= (int)soundEnum || (int)soundEnum < 0)
        {
            return;
        }

        AudioClip clip = sounds[(int)soundEnum];

        OnceAudioPlayer player =
            Instantiate(onceAudioPlayerPrefab).GetComponent<OnceAudioPlayer>();

        player.PlayClip(clip);

        // Tracked so that SetToggleMark can stop it. OnceAudioPlayerDestroyed drops it from the
        // list.
        currentPlayers.Add(player);
    }


    public void SetToggleMark(bool boToggle)
    {
        if(toggleMark==boToggle)
        {
            return;
        }

        toggleMark = boToggle;

        // Muting stops every tracked player. Unmuting only lets new sounds play.
        if(!boToggle)
        {
            foreach(OnceAudioPlayer player in currentPlayers)
            {
                player.ForceStop();
            }
        }
    }

    public void OnceAudioPlayerDestroyed(OnceAudioPlayer player)
    {
        currentPlayers.Remove(player);
    }

}
