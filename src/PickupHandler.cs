/*
 * Sets up a collectible. At Start it shows only the child model that matches PickupType. When an
 * object on the player layer enters its trigger, it spawns a sound object at the player and grants
 * ammo, armor or health through the player's WeaponHandler or PlayerHealth. It then destroys
 * itself. The sound plays on the separately spawned object, so it can outlive the pickup.
 */
using UnityEngine;

public class PickupHandler : MonoBehaviour
{
    public PickupType PickupType;

    public GameObject ShotGun;
    public GameObject Laser;
    public GameObject Rifle;
    public GameObject Rocket;
    public GameObject Armor;
    public GameObject BigHealth;
    public GameObject Healer;
    public GameObject SmallHealth;

    public GameObject SimpleAudioSfxPrefab;

    public AudioClip WeaponPickupAudio;
    public AudioClip ShieldPickupAudio;
    public AudioClip HealthPickupAudio;
    public AudioClip BigHealthPickupAudio;

    /// <summary>
    /// This layer index is compared with the layer of each entering object to recognise the player.
    /// </summary>
    private const int PlayerLayer = 9;
    /// <summary>
    /// Guards against a second trigger before Destroy takes effect at the end of the frame, which
    /// would grant the item twice.
    /// </summary>
    private bool isTriggered = false;

    private void Start()
    {
        // Every model is hidden first, and the checks below then show at most one of them, or none
        // if PickupType matches no case.
        DisableAllItems();

        if (PickupType == PickupType.ShotgunWeapon)
        {
            ShotGun.SetActive(true);
        }

        if (PickupType == PickupType.LaserWeapon)
        {
            Laser.SetActive(true);
        }

        if (PickupType == PickupType.RifleWeapon)
        {
            Rifle.SetActive(true);
        }

        if (PickupType == PickupType.RocketWeapon)
        {
            Rocket.SetActive(true);
        }

        if (PickupType == PickupType.Armor)
        {
            Armor.SetActive(true);
        }

        if (PickupType == PickupType.BigHealth)
        {
            BigHealth.SetActive(true);
        }

        if (PickupType == PickupType.HealerItem)
        {
            Healer.SetActive(true);
        }
        if (PickupType == PickupType.SmallHealth)
        {
            SmallHealth.SetActive(true);
        }
    }

    /// <summary>
    /// All eight model references must be assigned, because each one is switched off whatever the
    /// pickup type is.
    /// </summary>
    private void DisableAllItems()
    {
        ShotGun.SetActive(false);
        Laser.SetActive(false);
        Rifle.SetActive(false);
        Rocket.SetActive(false);
        Armor.SetActive(false);
        BigHealth.SetActive(false);
        Healer.SetActive(false);
        SmallHealth.SetActive(false);
    }

    // Check For Collision
    private void OnTriggerEnter(Collider other)
    {
        if (other != null && other.gameObject != null)
        {
            if(other.gameObject.layer == PlayerLayer && !isTriggered)
            {
                isTriggered = true;

                DoAction(other.gameObject);

                // Remove game Object
                Destroy(gameObject);
            }
        }
    }

    // Do Action
    private void DoAction(GameObject player)
    {
        // The sound object is placed at the player's position with no rotation, and its
        // AudioSource gets the clip chosen below.
        var sfxObject = Instantiate(SimpleAudioSfxPrefab, new Vector3(player.transform.position.x,
                    player.transform.position.y, player.transform.position.z), Quaternion.identity);

        AudioSource audioSource = sfxObject.GetComponent<AudioSource>();

        // Both components are fetched for every pickup, but only the one the pickup type needs is
        // used.
        var weaponHandler = player.GetComponent<WeaponHandler>();
        var playerHealth = player.GetComponent<PlayerHealth>();

        // Each type picks a clip and a fixed amount. The healer and small health items share one
        // clip but give 20 and 45.
        if (PickupType == PickupType.ShotgunWeapon)
        {
            audioSource.clip = WeaponPickupAudio;
            audioSource.Play();
            weaponHandler.AddAmmo(WeaponType.Shotgun, 40);
        }

        if (PickupType == PickupType.LaserWeapon)
        {
            audioSource.clip = WeaponPickupAudio;
            audioSource.Play();
            weaponHandler.AddAmmo(WeaponType.Laser, 30);
        }

        if (PickupType == PickupType.RifleWeapon)
        {
            audioSource.clip = WeaponPickupAudio;
            audioSource.Play();
            weaponHandler.AddAmmo(WeaponType.Rifle, 250);
        }

        if (PickupType == PickupType.RocketWeapon)
        {
            audioSource.clip = WeaponPickupAudio;
            audioSource.Play();
            weaponHandler.AddAmmo(WeaponType.RocketLauncher, 25);
        }

        if (PickupType == PickupType.Armor)
        {
            audioSource.clip = ShieldPickupAudio;
            audioSource.Play();
            playerHealth.GiveArmor(45);
        }

        if (PickupType == PickupType.BigHealth)
        {
            audioSource.clip = BigHealthPickupAudio;
            audioSource.Play();
            playerHealth.GiveHealth(100);
        }

        if (PickupType == PickupType.HealerItem)
        {
            audioSource.clip = HealthPickupAudio;
            audioSource.Play();
            playerHealth.GiveHealth(20);
        }
        if (PickupType == PickupType.SmallHealth)
        {
            audioSource.clip = HealthPickupAudio;
            audioSource.Play();
            playerHealth.GiveHealth(45);
        }
    }
}
