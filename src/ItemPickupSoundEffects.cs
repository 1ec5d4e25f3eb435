/*
 * Plays item pickup sounds through the AudioSource on the same GameObject, reached through the
 * static Instance. Awake keeps the first instance and destroys the GameObject of any later one.
 * Start then fetches the AudioSource, so a Play_ call made before Start runs finds AudioPlayer
 * still null. Each Play_ method swaps in its clip, stops the source and plays it again, so a new
 * pickup cuts off any sound still playing.
 */
using UnityEngine;

public class ItemPickupSoundEffects : MonoBehaviour
{
    public AudioClip PickupAmmo;
    public AudioClip PickupArmor;
    public AudioClip PickupSmallHealth;
    public AudioClip PickupBigHealth;
    public AudioClip PickupItem;
    public AudioClip PickupKeycard;
    public AudioClip PickupWeapon;

    private AudioSource AudioPlayer;

    private static ItemPickupSoundEffects _instance;

    /// <summary>
    /// Stays null until some instance's Awake has run.
    /// </summary>
    public static ItemPickupSoundEffects Instance { get { return _instance; } }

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

    // Use this for initialization
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
    }

    public void Play_Ammo()
    {
        AudioPlayer.clip = PickupAmmo;
        // Stopping first cuts off the previous pickup clip, so rapid pickups restart from the
        // beginning of the new clip.
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_Armor()
    {
        AudioPlayer.clip = PickupArmor;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_SmallHealth()
    {
        AudioPlayer.clip = PickupSmallHealth;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_BigHealth()
    {
        AudioPlayer.clip = PickupBigHealth;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_Item()
    {
        AudioPlayer.clip = PickupItem;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_KeyCard()
    {
        AudioPlayer.clip = PickupKeycard;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void Play_Weapon()
    {
        AudioPlayer.clip = PickupWeapon;
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }
}
