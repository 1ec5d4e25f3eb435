/*
 * Plays one of up to six clips at a slightly varied pitch, either automatically at Start when
 * PlayAtStart is set, or on demand through PlayRandomAudio or RunAudio. Each entry point counts
 * the assigned clips and draws a number from a range 20 wide per clip. PlayAudio then maps
 * 20-value bands of that number onto Audio_1 to Audio_6.
 */
using UnityEngine;

public class SimpleAudioPlayer : MonoBehaviour {

	public AudioClip Audio_1;
	public AudioClip Audio_2;
	public AudioClip Audio_3;
	public AudioClip Audio_4;
	public AudioClip Audio_5;
	public AudioClip Audio_6;
	public bool PlayAtStart = true;

	AudioSource AudioPlayer;

	int audioCount = 0;

	private void Start()
	{
		AudioPlayer = GetComponent<AudioSource>();

		// Only the number of assigned clips is counted, not which slots they are in, so the bands
		// assume the clips fill the slots from Audio_1 upward.
		if (Audio_1 != null)
		{
			audioCount++;
		}
		if (Audio_2 != null)
		{
			audioCount++;
		}
		if (Audio_3 != null)
		{
			audioCount++;
		}
		if (Audio_4 != null)
		{
			audioCount++;
		}
		if (Audio_5 != null)
		{
			audioCount++;
		}
		if (Audio_6 != null)
		{
			audioCount++;
		}

		// The integer Range excludes its maximum. With three clips, ran is 1–59: Audio_1 for 1–20,
		// Audio_2 for 21–40 and Audio_3 for 41–59.
		int ran = UnityEngine.Random.Range(1, audioCount * 20);

		if (PlayAtStart)
		{
			PlayAudio(ran);
		}
	}

    public void PlayRandomAudio()
    {
        // The AudioSource is fetched again here, so this method also works when it is called
        // before Start has run.
        AudioPlayer = GetComponent<AudioSource>();

        audioCount = 0;

        if (Audio_1 != null)
        {
            audioCount++;
        }
        if (Audio_2 != null)
        {
            audioCount++;
        }
        if (Audio_3 != null)
        {
            audioCount++;
        }
        if (Audio_4 != null)
        {
            audioCount++;
        }
        if (Audio_5 != null)
        {
            audioCount++;
        }
        if (Audio_6 != null)
        {
            audioCount++;
        }

        int ran = UnityEngine.Random.Range(1, audioCount * 20);

        PlayAudio(ran);
    }

	void PlayAudio(int ran)
	{
		if (ran > 0 && ran <= 20)
		{
			AudioPlayer.clip = Audio_1;
		}

		if (ran > 20 && ran <= 40)
		{
			AudioPlayer.clip = Audio_2;
		}

		if (ran > 40 && ran <= 60)
		{
			AudioPlayer.clip = Audio_3;
		}

		if (ran > 60 && ran <= 80)
		{
			AudioPlayer.clip = Audio_4;
		}

		if (ran > 80 && ran <= 100)
		{
			AudioPlayer.clip = Audio_5;
		}
		if (ran > 100)
		{
			AudioPlayer.clip = Audio_6;
		}

		AudioPlayer.pitch = UnityEngine.Random.Range(0.9f, 1.1f);

		// Stopping first makes a clip that is already playing restart from the beginning with the
		// new selection.
		AudioPlayer.Stop();
		AudioPlayer.Play();
	}

    public void RunAudio(string s)
    {
        AudioPlayer = GetComponent<AudioSource>();

        audioCount = 0;

        if (Audio_1 != null)
        {
            audioCount++;
        }
        if (Audio_2 != null)
        {
            audioCount++;
        }
        if (Audio_3 != null)
        {
            audioCount++;
        }
        if (Audio_4 != null)
        {
            audioCount++;
        }
        if (Audio_5 != null)
        {
            audioCount++;
        }
        if (Audio_6 != null)
        {
            audioCount++;
        }

        int ran = UnityEngine.Random.Range(1, audioCount * 20);

        PlayAudio(ran);
    }
}
