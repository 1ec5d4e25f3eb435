/*
 * Single-instance controller of Unity's time scale. DoSlowMotion halves time at once;
 * StopSlowMotion lets Update ramp it back to 1 in real time. Each call plays its own sound, and
 * the fire-rate getters return doubled intervals while slow motion is on.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {
    
	private float slowdownFactor = 0.5f;
	private float slowdownLength = 2f;
	private AudioSource AudioPlayer;
	public AudioClip SlowdownSound; 
	public AudioClip SpeedUpSound;

	private bool slowback = false;
	private bool isBulletTime = false;

	private static TimeManager _instance;

	public static TimeManager Instance{
		get{
			return _instance;
		}
	}

	void Start () {
		AudioPlayer = GetComponent<AudioSource>();
	}

	/// <summary>
	/// A later instance destroys its own GameObject, so Instance keeps the first one that woke.
	/// </summary>
	void Awake(){
		if(_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
	}

	public float GetPistolRate()
	{
		if(isBulletTime) return 0.2f;
		return 0.1f;
	}
	public float GetMp4Rate()
	{
		if(isBulletTime) return 0.04f;
		return 0.02f;
	}
	public bool IsSlowMotion()
	{
		return isBulletTime;
	}
	
	public void DoSlowMotion()
	{
		isBulletTime=true;
		slowback = false;
		Time.timeScale = slowdownFactor;
		// A scale of 0.5 gives 0.01 s steps, so there are as many physics steps per real second as
		// at full speed.
		Time.fixedDeltaTime = Time.timeScale * .02f;

		AudioPlayer.clip = SlowdownSound;
		AudioPlayer.Stop();
        AudioPlayer.Play();

	}

	public void StopSlowMotion()
	{
		isBulletTime=false;
		slowback = true;

		AudioPlayer.clip = SpeedUpSound;
		AudioPlayer.Stop();
        AudioPlayer.Play();
	}

	void Update () {
		
		if(slowback && Time.timeScale >= 1.0f)
		{
			slowback=false;
		}
		if(!slowback) return;
		
		if(slowback){
			// Rises by 1/slowdownLength per real second: starting from 0.5, it reaches 1 after
			// about one second.
			Time.timeScale += (1f / slowdownLength) * Time.unscaledDeltaTime;
			Time.timeScale = Mathf.Clamp(Time.timeScale, 0f, 1f);
		}
	}
}
