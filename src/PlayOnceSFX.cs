/*
 * Plays the assigned AudioSource once at Start, if one is assigned.
 */
using UnityEngine;

public class PlayOnceSFX : MonoBehaviour
{
    public AudioSource AudioSource;

    // Use this for initialization
    void Start()
    {

        if (AudioSource != null)
        {
            AudioSource.Play();
        }
    }
}
