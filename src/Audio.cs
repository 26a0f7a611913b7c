/*
 * The last Audio to wake becomes the shared instance. playSound plays the first clip whose name
 * matches once through Source, and an unmatched name plays nothing.
 */
using UnityEngine;

/// <summary>
/// Plays the scene's sound clips by name.
/// </summary>
public class Audio : MonoBehaviour
{
    public static Audio instance;
    public AudioSource Source;
    public AudioClip[] Clips;

    void Awake()
    {
        instance = this;
    }

    public void playSound(string clipName)
    {
        for (int i = 0; i < Clips.Length; i++)
        {
            if (Clips[i].name == clipName)
            {
                Source.PlayOneShot(Clips[i]);
                return;
            }
        }
    }
}
