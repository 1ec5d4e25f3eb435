/*
 * Plays one randomly picked woosh clip when this object comes within 12 units of the object tagged
 * "Player_Center", measured along the z axis only. Start looks up the tagged object once, and
 * Update measures the z gap every frame. Once the clip plays, audioPlayed is set, so it fires only
 * once until ResetAudio clears the flag. If no tagged object exists when Start runs, nothing ever
 * plays.
 */
using UnityEngine;

public class CarWooshSFX : MonoBehaviour
{
    public AudioSource AudioSource;

    public AudioClip Woosh_1;
    public AudioClip Woosh_2;
    public AudioClip Woosh_3;
    public AudioClip Woosh_4;
    public AudioClip Woosh_5;

    private GameObject PlayerCenter;
    private bool audioPlayed = false;
    private float distance = 400f;

    // Use this for initialization
    void Start()
    {
        PlayerCenter = GameObject.FindWithTag("Player_Center");
    }

    /// <summary>
    /// Re-arms the trigger so the next time the object is within 12 units the clip plays again.
    /// </summary>
    public void ResetAudio()
    {
        audioPlayed = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerCenter != null)
        {
            distance = Mathf.Abs(PlayerCenter.transform.position.z - gameObject.transform.position.z);

            if (audioPlayed == false && 12f > distance)
            {
                PlayRandomWoosh();
                audioPlayed = true;
            }
        }
    }

    private void PlayRandomWoosh()
    {
        // The upper bound is exclusive, so values run 1..49: Woosh_1 to Woosh_4 get 10 values
        // each, and Woosh_5 gets 41..49.
        int randomIndex = UnityEngine.Random.Range(1, 50);

        if (randomIndex > 0 && randomIndex <= 10)
        {
            AudioSource.clip = Woosh_1;
        }

        if (randomIndex > 10 && randomIndex <= 20)
        {
            AudioSource.clip = Woosh_2;
        }

        if (randomIndex > 20 && randomIndex <= 30)
        {
            AudioSource.clip = Woosh_3;
        }

        if (randomIndex > 30 && randomIndex <= 40)
        {
            AudioSource.clip = Woosh_4;
        }

        if (randomIndex > 40)
        {
            AudioSource.clip = Woosh_5;
        }

        AudioSource.Play();
    }
}
