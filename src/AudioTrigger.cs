/*
 * Plays the assigned audio once, on the first Update after another script sets IsPlaying;
 * isTriggered stops every later frame from restarting it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioTrigger : MonoBehaviour
{
    public AudioSource AudioSource;
    public bool IsPlaying = false;
    private bool isTriggered = false;

    // Update is called once per frame
    void Update()
    {
        if(IsPlaying && !isTriggered)
        {
            AudioSource.Play();
            isTriggered = true;
        }
    }
}
