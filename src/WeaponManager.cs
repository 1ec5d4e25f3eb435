/*
 * Drives firing for the one weapon this object holds, chosen by WeaponType, and does nothing while
 * PauseMenu is paused. Each per-type routine reads the left mouse button, asks WeaponHandler about
 * ammo and animation, spends ammo, plays sounds, and flashes a random muzzle sprite and light. It
 * then spawns rounds through ShootProjectile and casings through EjectShell. Single-shot weapons
 * need the button released between shots, and all but the pistol also wait out a recoil cycle. The
 * rifle fires automatically while held, and FixedUpdate starts its loop sound once the start sound
 * ends.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class WeaponManager : MonoBehaviour
{
    public WeaponType WeaponType;
    public GameObject Muzzle_Object;
    public SpriteRenderer Muzzle_Flash_Sprite_1;
    public SpriteRenderer Muzzle_Flash_Sprite_2;
    public AudioSource SFX_Start;
    public AudioSource SFX_Loop;
    public AudioSource SFX_End;
    public AudioSource SFX_Recoil;
    public AudioSource Empty;

    public WeaponHandler WeaponHandler;
    public Sprite Sprite_1;
    public Sprite Sprite_2;
    public Sprite Sprite_3;
    public Sprite Sprite_4;
    public Sprite Sprite_5;
    public Sprite Sprite_6;
    public Sprite Sprite_7;
    public Sprite Sprite_8;
    public Sprite Sprite_9;

    public Light Light;

    public GameObject ShellOutObj;
    public GameObject RifleShell;
    public GameObject ShotgunShell;

    public GameObject Projectile;
    public GameObject ProjectileHole;
    public ParticleSystem Particles;
    public GameObject PlayerObj;

    /// <summary>
    /// Marks that the rifle loop sound has been started for the current hold, so FixedUpdate starts
    /// it only once.
    /// </summary>
    private bool startedLoop = false;
    /// <summary>
    /// Latched once a press has been handled and cleared when the button is released. This stops a
    /// held button from refiring single-shot weapons or repeating the empty click.
    /// </summary>
    private bool mouseLeftClicked = false;
    /// <summary>
    /// True while the rifle is firing a burst.
    /// </summary>
    private bool animationIsPlaying = false;
    private float nextFireTime;
    /// <summary>
    /// A private clock that advances only while a weapon routine runs, so paused time is not
    /// counted. All single-shot timings are measured on it.
    /// </summary>
    private float fireTime;

    /// <summary>
    /// The Time.time at which the rifle may fire its next round. Because it starts at 1, no rifle
    /// round fires in the first second of play.
    /// </summary>
    private float _frequencyStep = 1f;

    private GUIStyle headStyle = new GUIStyle();

    /// <summary>
    /// The muzzle's base scale from Start; the rifle jitters the muzzle scale around it.
    /// </summary>
    private Vector3 Muzzle_Object_Size;

    /// <summary>
    /// Minimum pistol interval in fireTime seconds; the pistol also needs a release between shots.
    /// </summary>
    private float fireRate = 0.01f;
    /// <summary>
    /// The muzzle flash stays visible for 0.06 s after a shot.
    /// </summary>
    private float fireAnimationLength = 0.06f;
    private float fireAnimationEnd = 0.06f;
    private float recoilAnimationStart = 0.06f;

    /// <summary>
    /// Recoil cycle: 1 waits to play the recoil sound, 2 waits for it to finish, 3 is ready to
    /// fire. It starts at 3 so the first shot is allowed.
    /// </summary>
    private byte recoilState = 3;

    // Use this for initialization
    void Start()
    {
        Muzzle_Object.SetActive(false);
        // Stored before any firing, because UpdateRifle rebuilds the scale from this copy every
        // frame it fires.
        Muzzle_Object_Size = new Vector3(Muzzle_Object.transform.localScale.x, Muzzle_Object.transform.localScale.y, Muzzle_Object.transform.localScale.z);
        headStyle.fontSize = 30;
    }

    void FixedUpdate()
    {
        // Runs once the rifle start sound has finished while the trigger is still held. The ammo
        // check keeps the loop from starting when the weapon is empty.
        if (WeaponType == WeaponType.Rifle && SFX_Start.isPlaying == false && startedLoop == false && mouseLeftClicked == true)
        {
            if(!WeaponHandler.WeaponHasEnoughAmmo(WeaponType.Rifle))
            {
                return;
            }

            SFX_Loop.Play();
            startedLoop = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, no routine runs, so fireTime and every timer measured on it stand still.
        if(PauseMenu.IsPaused == true)
        {
            return;
        }

        if (WeaponType == WeaponType.Pistol)
        {
            UpdatePistol();
        }
        if (WeaponType == WeaponType.Shotgun)
        {
            UpdateShotgun();
        }
        if (WeaponType == WeaponType.Rifle)
        {
            UpdateRifle();
        }
        if (WeaponType == WeaponType.RocketLauncher)
        {
            UpdateRocketLauncher();
        }
        if (WeaponType == WeaponType.Laser)
        {
            UpdateLaser();
        }
    }

    private void UpdateLaser()
    {
        fireTime += Time.deltaTime;

        if (Input.GetMouseButton(0) && mouseLeftClicked == false && recoilState == 3)
        {
            // The press is not latched here, so if the button is still held when WeaponHandler
            // stops animating, the shot fires on that frame. The return also skips the rest of
            // this frame's timers.
            if (WeaponHandler.IsAnimating == true)
            {
                return;
            }

            if(!WeaponHandler.WeaponHasEnoughAmmo(WeaponType.Laser))
            {
                // Latching the press makes the empty click play once per press, not every frame.
                Empty.Play();
                mouseLeftClicked = true;
                return;
            }

            WeaponHandler.DecreaseWeaponAmmo(WeaponType.Laser);
            SFX_Start.Play();
            ChangeSprite(Muzzle_Flash_Sprite_1);
            ChangeSprite(Muzzle_Flash_Sprite_2);
            Muzzle_Object.SetActive(true);
            // Pitch is randomised just after Play, so it applies to the shot now sounding.
            SFX_Start.pitch = Random.Range(0.914f, 1.1133f);
            if (Light != null)
            {
                Light.intensity = Random.Range(0f, 0.4f);
            }
            
            ShootProjectile(5);

            // If fireTime is 2.00, the flash hides once fireTime reaches 2.06 and the recoil sound
            // starts at 2.26. The next shot is allowed only after that sound ends.
            fireAnimationEnd = fireTime + fireAnimationLength;
            recoilAnimationStart = fireTime + fireAnimationLength + 0.2f;

            mouseLeftClicked = true;

            recoilState = 1;
        }

        if (!Input.GetMouseButton(0) && mouseLeftClicked == true)
        {
            mouseLeftClicked = false;
        }

        if (fireTime >= fireAnimationEnd)
        {
            Muzzle_Object.SetActive(false);
        }

        // Playing the recoil sound moves the cycle to 2 so it is played only once per shot.
        if (fireTime >= recoilAnimationStart && recoilState == 1)
        {
            recoilState = 2;
            SFX_Recoil.Play();
        }

        // The next shot waits for the recoil clip to end, so its length adds to the gap between
        // shots.
        if (SFX_Recoil.isPlaying == false && recoilState == 2)
        {
            recoilState = 3;
        }
    }

    private void UpdateRocketLauncher()
    {
        fireTime += Time.deltaTime;

        if (Input.GetMouseButton(0) && mouseLeftClicked == false && recoilState == 3)
        {
            if (WeaponHandler.IsAnimating == true)
            {
                return;
            }

            if (!WeaponHandler.WeaponHasEnoughAmmo(WeaponType.RocketLauncher))
            {
                Empty.Play();
                mouseLeftClicked = true;
                return;
            }

            WeaponHandler.DecreaseWeaponAmmo(WeaponType.RocketLauncher);
            SFX_Start.Play();
            ChangeSprite(Muzzle_Flash_Sprite_1);
            ChangeSprite(Muzzle_Flash_Sprite_2);
            Muzzle_Object.SetActive(true);
            SFX_Start.pitch = Random.Range(0.814f, 1.2133f);
            if (Light != null)
            {
                Light.intensity = Random.Range(0f, 0.4f);
            }

            ShootProjectile(4);

            fireAnimationEnd = fireTime + fireAnimationLength;
            // The 0.6 s recoil delay makes rockets at least 0.66 s apart, plus the recoil clip's
            // length.
            recoilAnimationStart = fireTime + fireAnimationLength + 0.6f;

            mouseLeftClicked = true;

            recoilState = 1;
        }

        if (!Input.GetMouseButton(0) && mouseLeftClicked == true)
        {
            mouseLeftClicked = false;
        }

        if (fireTime >= fireAnimationEnd)
        {
            Muzzle_Object.SetActive(false);
        }
        
        if (fireTime >= recoilAnimationStart && recoilState == 1)
        {
            recoilState = 2;
            SFX_Recoil.Play();
        }

        if (SFX_Recoil.isPlaying == false && recoilState == 2)
        {
            recoilState = 3;
        }
    }

    /// <summary>
    /// Spawns the Projectile prefab at ProjectileHole with no rotation. The index selects extras,
    /// and any index outside 1..5 spawns nothing.
    /// </summary>
    void ShootProjectile(int weaponIndex)
    {
        // 1 Pistol
        if (weaponIndex == 1)
        {
            Instantiate(Projectile, new Vector3(ProjectileHole.transform.position.x, ProjectileHole.transform.position.y, ProjectileHole.transform.position.z), Quaternion.identity);
        }

        // 2 Shotgun
        if (weaponIndex == 2)
        {
            Instantiate(Projectile, new Vector3(ProjectileHole.transform.position.x, ProjectileHole.transform.position.y, ProjectileHole.transform.position.z), Quaternion.identity);
            // The shotgun also spawns a RifleShell at the barrel, besides the shell EjectShell
            // spawns later.
            Instantiate(RifleShell, new Vector3(ProjectileHole.transform.position.x, ProjectileHole.transform.position.y, ProjectileHole.transform.position.z), Quaternion.identity);

            if(Particles != null)
            {
                // Copies the player's local scale, so a negative x on the player flips the
                // particle system too.
                Particles.transform.localScale = new Vector3(PlayerObj.transform.localScale.x, PlayerObj.transform.localScale.y, PlayerObj.transform.localScale.z);
                Particles.Play();
            }
        }
        
        // 3 Rifle
        if (weaponIndex == 3)
        {
            Instantiate(Projectile, new Vector3(ProjectileHole.transform.position.x, ProjectileHole.transform.position.y, ProjectileHole.transform.position.z), Quaternion.identity);
        }

        // 4 RocketLauncher
        if (weaponIndex == 4)
        {
            Instantiate(Projectile, new Vector3(ProjectileHole.transform.position.x, ProjectileHole.transform.position.y, ProjectileHole.transform.position.z), Quaternion.identity);
        }

        // 5 Laser
        if (weaponIndex == 5)
        {
            Instantiate(Projectile, new Vector3(ProjectileHole.transform.position.x, ProjectileHole.transform.position.y, ProjectileHole.transform.position.z), Quaternion.identity);
        }
    }

    private void UpdateShotgun()
    {
        fireTime += Time.deltaTime;

        if (Input.GetMouseButton(0) && mouseLeftClicked == false && recoilState == 3)
        {
            if (WeaponHandler.IsAnimating == true)
            {
                return;
            }

            if (!WeaponHandler.WeaponHasEnoughAmmo(WeaponType.Shotgun))
            {
                Empty.Play();
                mouseLeftClicked = true;
                return;
            }

            WeaponHandler.DecreaseWeaponAmmo(WeaponType.Shotgun);

            SFX_Start.Play();
            ChangeSprite(Muzzle_Flash_Sprite_1);
            ChangeSprite(Muzzle_Flash_Sprite_2);
            Muzzle_Object.SetActive(true);
            SFX_Start.pitch = Random.Range(0.984f, 1.1133f);
            if (Light != null)
            {
                Light.intensity = Random.Range(0f, 0.4f);
            }
            // Ammo is spent before the shot is spawned, and the recoil gap is 0.2 s as for the
            // laser.
            ShootProjectile(2);

            fireAnimationEnd = fireTime + fireAnimationLength;
            recoilAnimationStart = fireTime + fireAnimationLength + 0.2f;

            mouseLeftClicked = true;

            recoilState = 1;
        }

        if (!Input.GetMouseButton(0) && mouseLeftClicked == true)
        {
            mouseLeftClicked = false;
        }

        if (fireTime >= fireAnimationEnd)
        {
            // The flash is still active only on the first frame after it expires, so the shotgun
            // shell is ejected exactly once per shot.
            if (Muzzle_Object.activeSelf)
            {
                EjectShell(2);
            }

            Muzzle_Object.SetActive(false);
        }

        if (fireTime >= recoilAnimationStart && recoilState == 1)
        {
            recoilState = 2;
            SFX_Recoil.Play();
        }

        if (SFX_Recoil.isPlaying == false && recoilState == 2)
        {
            recoilState = 3;
        }
    }

    private void UpdatePistol()
    {
        fireTime += Time.deltaTime;

        // The pistol has no ammo check and no recoil cycle; only fireRate and the release gate
        // pace its shots.
        if (Input.GetMouseButton(0) && fireTime >= nextFireTime && mouseLeftClicked == false)
        {
            if (WeaponHandler.IsAnimating == true)
            {
                return;
            }

            SFX_Start.Play();
            ChangeSprite(Muzzle_Flash_Sprite_1);
            ChangeSprite(Muzzle_Flash_Sprite_2);
            Muzzle_Object.SetActive(true);
            SFX_Start.pitch = Random.Range(0.984f, 1.1133f);
            if (Light != null)
            {
                Light.intensity = Random.Range(0f, 0.4f);
            }
            ShootProjectile(1);

            nextFireTime = fireTime + fireRate;
            fireAnimationEnd = fireTime + fireAnimationLength;
            mouseLeftClicked = true;

            // Pistol casings come out at the moment of the shot, unlike the shotgun's, which wait
            // until the flash ends.
            EjectShell(1);
        }

        if (!Input.GetMouseButton(0) && mouseLeftClicked == true)
        {
            mouseLeftClicked = false;
        }

        if (fireTime >= fireAnimationEnd)
        {
            Muzzle_Object.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns a casing at ShellOutObj's position and rotation. Indexes 1 and 3 use RifleShell, 2
    /// uses ShotgunShell, and others spawn nothing.
    /// </summary>
    void EjectShell(int weaponIndex)
    {
        if (weaponIndex == 1 || weaponIndex == 3)
        {
            Instantiate(RifleShell, new Vector3(ShellOutObj.transform.position.x, ShellOutObj.transform.position.y, ShellOutObj.transform.position.z), ShellOutObj.transform.rotation);
        }
        if(weaponIndex == 2)
        {
            Instantiate(ShotgunShell, new Vector3(ShellOutObj.transform.position.x, ShellOutObj.transform.position.y, ShellOutObj.transform.position.z), ShellOutObj.transform.rotation);
        }
    }

    private void UpdateRifle()
    {
        if (animationIsPlaying == true)
        {
            // Running dry mid-burst stops the start and loop sounds, plays the end and empty
            // sounds, and ends the burst. Clearing mouseLeftClicked hands a still-held button to
            // the press branch below.
            if (!WeaponHandler.WeaponHasEnoughAmmo(WeaponType.Rifle))
            {
                Empty.Play();
                mouseLeftClicked = false;
                startedLoop = false;
                SFX_Start.Stop();
                SFX_Loop.Stop();
                SFX_End.Play();
                animationIsPlaying = false;
                Muzzle_Object.SetActive(false);
                return;
            }

            Muzzle_Object.SetActive(true);
            // Each axis gets its own offset in -0.5..0.5, so the flash flickers in size every
            // frame while firing.
            Muzzle_Object.transform.localScale = new Vector3(Muzzle_Object_Size.x + Random.Range(-0.5f, 0.5f), Muzzle_Object_Size.y + Random.Range(-0.5f, 0.5f), Muzzle_Object_Size.z + Random.Range(-0.5f, 0.5f));
            ChangeSprite(Muzzle_Flash_Sprite_1);
            ChangeSprite(Muzzle_Flash_Sprite_2);

            // Rounds are paced on Time.time at 0.1 s, up to 10 per second. Since _frequencyStep is
            // not reset on release, a new burst fires at once if 0.1 s has passed.
            if (Time.time > _frequencyStep)
            {
                EjectShell(1);
                ShootProjectile(3);
                _frequencyStep = Time.time + 0.1f;
                SFX_Loop.pitch = Random.Range(0.934f, 1.1233f);

                // One unit of ammo is spent per round, after the round is spawned.
                WeaponHandler.DecreaseWeaponAmmo(WeaponType.Rifle);
            }

            if (Light != null)
            {
                Light.intensity = Random.Range(0f, 0.4f);
            }
        }
        else
        {
            Muzzle_Object.SetActive(false);
        }

        // Releasing the button ends the burst. When out of ammo, the end sound plays only if a
        // burst was running, so releasing after an empty click stays silent.
        if (Input.GetMouseButton(0) == false && mouseLeftClicked == true)
        {
            if (!WeaponHandler.WeaponHasEnoughAmmo(WeaponType.Rifle))
            {
                mouseLeftClicked = false;
                startedLoop = false;
                SFX_Start.Stop();
                SFX_Loop.Stop();

                if (animationIsPlaying)
                {
                    SFX_End.Play();
                }

                animationIsPlaying = false;
                return;
            }

            mouseLeftClicked = false;
            startedLoop = false;
            SFX_Start.Stop();
            SFX_Loop.Stop();
            SFX_End.Play();
            animationIsPlaying = false;
        }
        // A fresh press latches, plays the start sound and sets animationIsPlaying, so rounds
        // begin on the next frame. FixedUpdate adds the loop sound once the start sound ends.
        if (Input.GetMouseButton(0) == true && mouseLeftClicked == false)
        {
            if (WeaponHandler.IsAnimating == true)
            {
                return;
            }

            if (!WeaponHandler.WeaponHasEnoughAmmo(WeaponType.Rifle))
            {
                Empty.Play();
                mouseLeftClicked = true;
                return;
            }

            mouseLeftClicked = true;
            startedLoop = false;
            animationIsPlaying = true;

            SFX_Start.Play();
        }
    }

    private void OnGUI()
    {
    }

    private void ChangeSprite(SpriteRenderer spriteRenderer)
    {
        // The range is 1..89. Values 1..9 give Sprite_1, each further ten gives the next sprite,
        // and 81..89 give Sprite_9. A value of 10, or a bin whose sprite 7..9 is null, leaves the
        // current sprite in place.
        int random = UnityEngine.Random.Range(1, 90);
        
        if (random < 10)
        {
            spriteRenderer.sprite = Sprite_1;

        }
        if (random > 10 && random <= 20)
        {
            spriteRenderer.sprite = Sprite_2;

        }
        if (random > 20 && random <= 30)
        {
            spriteRenderer.sprite = Sprite_3;

        }
        if (random > 30 && random <= 40)
        {
            spriteRenderer.sprite = Sprite_4;

        }
        if (random > 40 && random <= 50)
        {
            spriteRenderer.sprite = Sprite_5;

        }
        if (random > 50 && random <= 60)
        {
            spriteRenderer.sprite = Sprite_6;

        }
        if (random > 60 && random <= 70 && Sprite_7 != null)
        {
            spriteRenderer.sprite = Sprite_7;

        }
        if (random > 70 && random <= 80 && Sprite_8 != null)
        {
            spriteRenderer.sprite = Sprite_8;

        }
        if (random > 80 && Sprite_9 != null)
        {
            spriteRenderer.sprite = Sprite_9;

        }
    }
}
