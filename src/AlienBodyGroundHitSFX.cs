/*
 * Plays one of three impact clips at a slightly random pitch the first time an object tagged
 * AlienDeadBody enters this trigger. The mesh renderer is turned off at start, so only the trigger
 * volume remains.
 */
using UnityEngine;

public class AlienBodyGroundHitSFX : MonoBehaviour
{
    public AudioClip AudioClip1;
    public AudioClip AudioClip2;
    public AudioClip AudioClip3;
    AudioSource AudioPlayer;

    private bool isTriggered;
    // Start is called before the first frame update
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();

        this.gameObject.GetComponent<MeshRenderer>().enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other != null && other.gameObject != null && other.gameObject.tag == "AlienDeadBody")
		{
            PlaySound();
        }
    }

    private void PlaySound()
	{
        // isTriggered latches after the first sound, so bodies that enter later make no sound.
        if(isTriggered)
		{
            return;
		}

        isTriggered = true;

        // Integer Random.Range excludes the maximum, giving 1..29: 1-10 picks clip 1, 11-20 picks
        // clip 2 and 21-29 picks clip 3.
        int random_order = Random.Range(1, 30);

        if (random_order > 0 && random_order <= 10)
        {
            AudioPlayer.clip = AudioClip1;
        }
        if (random_order > 10 && random_order <= 20)
        {
            AudioPlayer.clip = AudioClip2;
        }
        if (random_order > 20)
        {
            AudioPlayer.clip = AudioClip3;
        }

        AudioPlayer.pitch = Random.Range(0.91f, 1.1f);
        // Stopping first makes Play start the newly assigned clip from its beginning.
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }
}
