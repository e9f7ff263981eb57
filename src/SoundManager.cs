/*
 * Plays named sound effects from a dictionary built in Start, and plays, loops or stops indexed
 * clips on a second source. Awake exposes the instance through the static field, so Play finds no
 * clips before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    public static SoundManager _in;

    public AudioClip[] audioClipArray;
    public AudioSource audioSource;
    public bool isQuiet;

    public AudioClip[] FuChuAudio;
    public AudioSource FCAudio;

    private void Awake()
    {
        _in = this;
    }
    Dictionary<string, AudioClip> audioDict = new Dictionary<string, AudioClip>();
    void Start()
    {
        foreach (var item in audioClipArray)
        {
            // Add throws on a repeated clip name, so every clip name must be unique.
            audioDict.Add(item.name, item);
        }
    }
    public void Play(string audioName = "点击")
    {
        if (isQuiet)
        {
            return;
        }
        AudioClip audioClip;
        // An unknown name plays nothing; isQuiet mutes only this path.
        if (audioDict.TryGetValue(audioName, out audioClip))
        {
            audioSource.PlayOneShot(audioClip);
            //音效时值百分0，2D音效, 1为 3D音效
            audioSource.spatialBlend = 0;
        }
    }
    public void playAudio(int i)
    {
        // Play restarts the source with this clip, cutting off any current clip, looped or not.
        FCAudio.clip = FuChuAudio[i];
        FCAudio.loop = false;
        FCAudio.Play();
    }
    public void StopplayAll()
    {
        for (int i = 0; i < FuChuAudio.Length; i++)
        {
            FCAudio.clip = FuChuAudio[i];
            FCAudio.Stop();
        }
    }
    public void StopplayOne()
    {
        FCAudio.Stop();
    }
    public void playLoop(int i)
    {
        FCAudio.clip = FuChuAudio[i];
        // playAudio sets loop back to false, so a later one-time sound plays once.
        FCAudio.loop=true;
        FCAudio.Play();
    }
}
