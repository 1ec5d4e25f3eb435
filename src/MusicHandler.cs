/*
 * Plays level and boss music on one AudioSource and moves its volume over time, as a singleton
 * that survives scene loads. Outside "DemoScene", Start stops the music and flags a reset so the
 * in-game clip is loaded on return. Three timed mechanisms, all stepped from Update, share the
 * volume: a delayed in-game start, fades of 0.08 per roughly one-second tick, and speech ducking
 * of 0.1 per 0.1 s. Nearly all timing state is static, so it is shared by every instance and
 * outlives scene changes. While IsMuted is set, Update does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicHandler : MonoBehaviour
{
    public AudioClip InGameMusic;
    public AudioClip BossMusic;
    public AudioSource AudioPlayer;
    public bool IsMuted = false;

    private const float BossFightMusicStartVolume = 0.749f;
    private const float BossFightMusicLowVolume = 0.349f;

    private static MusicHandler _instance;
    /// <summary>
    /// _maxVolume caps both fade-in and the ducking recovery, and _minVolume is the ducking floor.
    /// </summary>
    private static float _maxVolume = 0.649f;
    private static float _minVolume = 0.329f;
    /// <summary>
    /// Fade-in from 0 rises 0.08 per tick: after 8 ticks it is 0.64, which is not yet over the cap,
    /// so tick 9 makes it 0.72 and tick 10 clamps it to 0.649. That is about 10 s in all.
    /// </summary>
    private static float _step = 0.08f;
    private static float _nextTime = 0;
    private static bool _fadeIn = false;
    private static bool _fadeOut = false;
    /// <summary>
    /// Ducking phase: 0 idle, 1 lowering, 2 holding until the speech ends, 3 raising.
    /// </summary>
    private static int _moveState = 0;
    private static float _speechEndTime = 0;
    private static float _nextMoveTime = 0;
    private static float _timeStep = 0.1f;
    private static float _moveStep = 0.1f;

    /// <summary>
    /// 0 idle, 1 waiting for _playIngameMusicDelay, 2 started by Update.
    /// </summary>
    private static int _playIngameMusicState = 0;
    private static float _playIngameMusicDelay = 0f;
    private static bool _needReset = false;

    public bool isFromMenu;

    public static MusicHandler Instance { get { return _instance; } }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }

        // Keeps the surviving instance and its AudioSource alive across scene loads.
        GameObject.DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    public void Start()
    {
        var activeScene = SceneManager.GetActiveScene();

        if (activeScene.name == "Menu")
        {
            isFromMenu = true;
        }
        else
        {
            isFromMenu = false;
        }

        // In any scene but "DemoScene", the music stops and the clip is marked for reloading.
        if (activeScene.name != "DemoScene")
        {
            AudioPlayer.Stop();
            _needReset = true;
            return;
        }

        // On returning to "DemoScene" after a reset, the in-game clip is loaded but not played
        // here; playback starts through PlayInGameMusic.
        if (_needReset)
        {
            _needReset = false;
            AudioPlayer.clip = InGameMusic;
        }
    }

    public void PlayBossMusic()
    {
        // The stop comes before the mute check, so muting still silences the current track.
        AudioPlayer.Stop();

        if (IsMuted)
        {
            return;
        }

        _fadeIn = true;
        // Volume starts at 0, and the first 0.08 step comes one second later.
        _nextTime = Time.time + 1.0f;
        AudioPlayer.clip = BossMusic;
        AudioPlayer.volume = 0f;
        AudioPlayer.Play();
    }

    public void PlayInGameMusic()
    {
        // While any clip, boss music included, is playing, the request is ignored, so callers must
        // stop the current track first.
        if (AudioPlayer.isPlaying)
        {
            return;
        }

        AudioPlayer.Stop();

        if (IsMuted)
        {
            return;
        }

        _playIngameMusicState = 1;
        // Update starts the track 4 s later and checks the scene again at that point.
        _playIngameMusicDelay = Time.time + 4f;
    }

    public void SpeechAdd(float length)
    {
        _speechEndTime = Time.time + length;
        // Begins ducking. Volume then falls 0.1 every 0.1 s to the 0.329 floor, stays there until
        // length seconds pass, and then rises 0.1 every 0.1 s back to 0.649.
        _moveState = 1;
    }

    /// <summary>
    /// Steps the volume down 0.08 about every 0.9 s. Playback itself keeps running, and _nextTime
    /// is shared with fade-in.
    /// </summary>
    public void FadeOut()
    {
        _nextTime = Time.time + 1.0f;
        _fadeOut = true;
    }

    public void StopMusic()
    {
        AudioPlayer.Stop();
    }

    void Update()
    {
        if (IsMuted)
        {
            return;
        }

        if (_playIngameMusicState == 1 && Time.time > _playIngameMusicDelay)
        {
            var activeScene = SceneManager.GetActiveScene();
            // If the scene changed during the 4 s wait, the start is cancelled and a reset is
            // flagged instead.
            if (activeScene.name != "DemoScene")
            {
                AudioPlayer.Stop();
                _playIngameMusicState = 0;
                _needReset = true;
                return;
            }

            _playIngameMusicState = 2;
            _fadeIn = true;
            _nextTime = Time.time + 1.0f;
            AudioPlayer.clip = InGameMusic;
            AudioPlayer.volume = 0f;
            AudioPlayer.Play();
        }

        FadeAction();
        // Ducking runs after the fade in the same frame, so both can change the volume in one
        // frame.
        MoveVolume();
    }

    private void MoveVolume()
    {
        if (_moveState == 0)
        {
            return;
        }

        if (_moveState == 1)
        {
            // Allows only one step per _timeStep of 0.1 s.
            if (Time.time > _nextMoveTime)
            {
                _nextMoveTime = Time.time + _timeStep;

            }
            else
            {
                return;
            }

            // The check comes before the subtraction, so the volume dips one step under the floor
            // before it is clamped. From 0.649 it goes 0.549, 0.449, 0.349, 0.249, then 0.329 with
            // state 2.
            if (AudioPlayer.volume < _minVolume)
            {
                AudioPlayer.volume = _minVolume;
                _moveState = 2;
                return;
            }
            AudioPlayer.volume -= _moveStep;
        }

        if (_moveState == 2)
        {
            if (Time.time > _speechEndTime)
            {
                _moveState = 3;
                // The first rise waits a further 0.1 s.
                _nextMoveTime = Time.time + _timeStep;
            }
            else
            {
                return;
            }
        }

        if (_moveState == 3)
        {
            if (Time.time > _nextMoveTime)
            {
                _nextMoveTime = Time.time + _timeStep;

            }
            else
            {
                return;
            }

            // Rising from 0.329 gives 0.429, 0.529, 0.629, 0.729, then a clamp to 0.649 and the
            // state returns to idle.
            if (AudioPlayer.volume > _maxVolume)
            {
                AudioPlayer.volume = _maxVolume;
                _moveState = 0;
                return;              
            }
            AudioPlayer.volume += _moveStep;
        }
    }

    private void FadeAction()
    {
        if (_fadeIn && Time.time > _nextTime)
        {
            // Once clamped to the cap, the fade stops and adds nothing more. AudioSource clamps
            // volume to 0..1.
            if (AudioPlayer.volume > _maxVolume)
            {
                AudioPlayer.volume = _maxVolume;
                _fadeIn = false;
            }
            else
            {
                AudioPlayer.volume += _step;
            }

            _nextTime = Time.time + 1.0f;
        }

        // The flag clears on the tick that finds the volume at or below 0.
        if (_fadeOut && Time.time > _nextTime)
        {
            if (AudioPlayer.volume <= 0)
            {
                AudioPlayer.volume = 0;
                _fadeOut = false;
            }

            AudioPlayer.volume -= _step;
            _nextTime = Time.time + 0.9f;
        }
    }

}
