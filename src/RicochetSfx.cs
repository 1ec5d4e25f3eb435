/*
 * Plays a random ricochet clip at a random pitch from one shared instance. Any extra copy destroys
 * its own GameObject in Awake, so the first instance stays the one reachable through Instance.
 */
using UnityEngine;

public class RicochetSfx : MonoBehaviour
{

	public AudioClip Audio_1;
	public AudioClip Audio_2;
	public AudioClip Audio_3;
	public AudioClip Audio_4;
	public AudioClip Audio_5;
	public AudioClip Audio_6;

	AudioSource AudioPlayer;

	private static RicochetSfx _instance;

	public static RicochetSfx Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		else
		{
			_instance = this;
		}
	}

	void Start()
	{
		AudioPlayer = GetComponent<AudioSource>();
	}

	public void PlayAudio()
	{
		// The integer Range excludes its maximum, so ran is 1–99 and only values up to 40
		// continue: about 40 calls in 99 play a sound.
		int ran = Random.Range(1, 100);

		if (ran > 40)
		{
			return;
		}

		// Here ran is 1–119. Each 20-value band picks a clip, and only 101–119 select Audio_6, so
		// that clip comes up slightly less often.
		ran = Random.Range(1, 120);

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

		AudioPlayer.pitch = Random.Range(0.6f, 1.2f);

		AudioPlayer.Stop();
		AudioPlayer.Play();
	}
}
