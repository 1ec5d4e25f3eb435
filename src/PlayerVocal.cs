/*
 * Voices the player through the AudioSource on its own GameObject, as a singleton reached through
 * Instance. Awake keeps the first instance and destroys the GameObject of any later one, and Start
 * fetches the AudioSource. Each Play method returns at once while any clip is still playing, so
 * voice lines never overlap or cut each other off. Otherwise it picks a clip from a random integer
 * split into ranges and plays it, reusing the last clip when no range assigns one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerVocal : MonoBehaviour
{
    private AudioSource AudioPlayer;

    public AudioClip ItemPickup1;
    public AudioClip ItemPickup2;

    public AudioClip JumpSound1;
    public AudioClip JumpSound2;
    public AudioClip JumpSound3;

    public AudioClip Hit1;
    public AudioClip Hit2;

    public AudioClip StartDialog;

    public AudioClip Q_Dodge_This;
    public AudioClip Q_Eat_This;
    public AudioClip Q_Wont_Sequel;
    public AudioClip Q_HastalaVista;
    public AudioClip Q_HeadShot;
    public AudioClip Q_Rest_In_Pieces;
    public AudioClip Q_Stupid_Aliens;
    public AudioClip Q_Too_Easy;
    public AudioClip Q_What_The_Hell;
    public AudioClip Q_Whoes_Next;

    private static PlayerVocal _instance;

    private Dictionary<byte, byte> _quotes = new Dictionary<byte, byte>();

    // Use this for initialization
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
    }

    public static PlayerVocal Instance { get { return _instance; } }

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
    }

    public void PlayJumpSound()
    {
        if (AudioPlayer.isPlaying)
        {
            return;
        }

        // The range is 1..29: 1..10 picks JumpSound1, 11..20 picks JumpSound2 and 21..29 picks
        // JumpSound3, so the third is slightly less likely.
        int random = UnityEngine.Random.Range(1, 30);

        if (random > 0 && random <= 10)
        {
            AudioPlayer.clip = JumpSound1;

        }

        if (random > 10 && random <= 20)
        {
            AudioPlayer.clip = JumpSound2;
        }

        if (random > 20)
        {
            AudioPlayer.clip = JumpSound3;
        }

        AudioPlayer.Play();
    }

    public void PlayHitSound()
    {
        if (AudioPlayer.isPlaying)
        {
            return;
        }

        // The range is 1..19: Hit1 gets 10 values and Hit2 gets 9.
        int random = UnityEngine.Random.Range(1, 20);

        if (random > 0 && random <= 10)
        {
            AudioPlayer.clip = Hit1;

        }

        if (random > 10)
        {
            AudioPlayer.clip = Hit2;
        }

        AudioPlayer.Play();
    }

    public void PlayPickupSound()
    {
        if (AudioPlayer.isPlaying)
        {
            return;
        }

        // Same split as the hit sound: 10 values for ItemPickup1 and 9 for ItemPickup2.
        int random = UnityEngine.Random.Range(1, 20);

        if (random > 0 && random <= 10)
        {
            AudioPlayer.clip = ItemPickup1;

        }

        if (random > 10)
        {
            AudioPlayer.clip = ItemPickup2;
        }

        AudioPlayer.Play();
    }

    public void PlayFiringDialog()
    {
        if (AudioPlayer.isPlaying)
        {
            return;
        }

        // Values 1..119 are possible. Only 1..10 and 111..119 play a quote; the other values play
        // nothing.
        int random = UnityEngine.Random.Range(1, 120);

        // 10 of the 119 values, about 8%, choose this quote.
        if (random > 0 && random <= 10)
        {
            AudioPlayer.clip = Q_Dodge_This;

        }

        if (random > 10 && random <= 110)
        {
            // Returning here skips Play, so most shots say nothing.
            return;
        }

        // 111..119, 9 values, choose Q_Eat_This.
        if (random > 110)
        {
            AudioPlayer.clip = Q_Eat_This;
        }

        AudioPlayer.Play();
    }

    // Update is called once per frame
    public void Update()
    {
    }
}
