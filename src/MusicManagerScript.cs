using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManagerScript : MonoBehaviour
{
    public AudioSource DefaultMusic;
    public AudioSource CompletedMusic;

    /// <summary>
    /// Will start the completed music with a fade transition
    /// </summary>
    public void StartCompletedMusic()
    {
        // Completed music starts silent and fades in; nothing happens while music is off.
        if (SaveLoadScript.MusicOption)
        {
            CompletedMusic.volume = 0;
            CompletedMusic.Play();
            StartCoroutine(FadeDefaultToCompleted());
        }
    }

    /// <summary>
    /// Will transition from the completed music to the default music with a fade effect
    /// </summary>
    public void TransitionDefaultMusic()
    {
        if (SaveLoadScript.MusicOption)
        {
            // The crossfade back only runs if completed music is playing; on the first run the
            // default music is already on from the menu.
            if (CompletedMusic.isPlaying)
            {
                // A fade to the completed music that is still running would undo this one, so it
                // stops, and the fade back starts from full completed volume.
                StopAllCoroutines();
                CompletedMusic.volume = 1;
                DefaultMusic.volume = 0;
                DefaultMusic.Play();
                StartCoroutine(FadeCompletedToDefault());
            }
        }
    }

    private IEnumerator FadeDefaultToCompleted()
    {
        // Each frame moves 0.01 of volume, so a full crossfade takes about 100 frames, and it
        // stops when either limit is reached.
        while (CompletedMusic.volume < 1.0f && DefaultMusic.volume > 0)
        {
            CompletedMusic.volume += 0.01f;
            DefaultMusic.volume -= 0.01f;
            yield return null;
        }

        DefaultMusic.Stop();
        Debug.Log("DEFAULT MUSIC STOPPED");
    }

    private IEnumerator FadeCompletedToDefault()
    {
        while (CompletedMusic.volume > 0 && DefaultMusic.volume < 1.0f)
        {
            CompletedMusic.volume -= 0.01f;
            DefaultMusic.volume += 0.01f;
            yield return null;
        }

        CompletedMusic.Stop();
        Debug.Log("COMPLETED MUSIC STOPPED");
    }

    public void StopAllMusic()
    {
        DefaultMusic.Stop();
        CompletedMusic.Stop();
    }
}
