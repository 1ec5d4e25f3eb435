/*
 * Plays one of up to five clips at a slightly random pitch when PlayRandomAudio is called. Start
 * must have run first, because that is where the AudioSource is fetched.
 */
using UnityEngine;

public class TriggeredAudio : MonoBehaviour {

	public AudioClip Audio_1;
	public AudioClip Audio_2;
	public AudioClip Audio_3;
	public AudioClip Audio_4;
	public AudioClip Audio_5;

	AudioSource AudioPlayer;

	int audioCount = 0;

	void Start()
	{
		AudioPlayer = GetComponent<AudioSource>();

	}

	public void PlayRandomAudio()
	{
		// The clips are recounted on every call, so clips assigned after Start are included.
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

		// With all five clips set, ran is 1–99: 20-value bands choose Audio_1 to Audio_4, and
		// 81–99 choose Audio_5.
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

		if (ran > 80)
		{
			AudioPlayer.clip = Audio_5;
		}

		AudioPlayer.pitch = UnityEngine.Random.Range(0.91f, 1.1f);

		AudioPlayer.Stop();
		AudioPlayer.Play();
	}
}
