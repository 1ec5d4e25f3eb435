/*
 * Tracks which of five weapons is held (index 1 pistol through 5 laser), which are unlocked and
 * how much ammo each has, and animates switching between them. Number keys and the scroll wheel
 * choose a NextWeaponIndex and call ResetAnimationTime. That starts a two-phase blend in Update:
 * the animator's weapon value is lowered past -0.5, SetWeaponVisibility swaps the model and
 * manager, and the value is raised back to 1 before WeaponIndex is committed. AddAmmo unlocks
 * weapons and caps their ammo, while DecreaseWeaponAmmo and WeaponHasEnoughAmmo answer callers
 * that fire. The GUI icon and ammo count follow these changes, and the pistol always shows 999.
 */
using UnityEngine;

public class WeaponHandler : MonoBehaviour {

    /// <summary>
    /// Visible weapon models for indices 1 to 5. After SetWeaponVisibility at most one of them is
    /// active.
    /// </summary>
    public GameObject PistolObject;
    public GameObject ShotgunObject;
    public GameObject RifleObject;
    public GameObject RocketLauncherObject;
    public GameObject LaserObject;

    /// <summary>
    /// Manager objects for the same five indices, switched on and off together with the models.
    /// </summary>
    public GameObject PistolManagerObject;
    public GameObject ShotgunManagerObject;
    public GameObject RifleManagerObject;
    public GameObject RocketManagerObject;
    public GameObject LaserManagerObject;

    public AudioSource WeaponChangeAudio;

    public GuiHandler GuiHandler;
    public PlayerUpperBodyRotater PlayerUpperBodyRotater;

    /// <summary>
    /// WeaponIndex is the weapon currently held. NextWeaponIndex is the target of a switch and
    /// becomes WeaponIndex only when the raise phase finishes.
    /// </summary>
    private int WeaponIndex = 1;
    private int NextWeaponIndex = 1;
    /// <summary>
    /// Animator blend value during a switch: it falls from 1 to past -0.5, jumps to -1, then rises
    /// back to 1.
    /// </summary>
    private float weapon = 1f;

    /// <summary>
    /// Static, so every WeaponHandler shares one flag and other classes can read it without a
    /// reference. It is true for the whole hide-and-draw switch, and input is ignored while it is
    /// set.
    /// </summary>
    public static bool IsAnimating = false;
    /// <summary>
    /// 1 while the current weapon is being lowered, 2 while the next weapon is being raised.
    /// </summary>
    private int animDirection = 1;

    /// <summary>
    /// Set by the first AddAmmo of that type and never cleared in this class. Switching skips any
    /// weapon still false here.
    /// </summary>
    private bool ShotgunIsAvailable = false;
    private bool RifleIsAvailable = false;
    private bool RocketIsAvailable = false;
    private bool LaserIsAvailable = false;

    /// <summary>
    /// Ammo counts, clamped to zero and to the caps below. The pistol has no count.
    /// </summary>
    private int ShotgunAmmo = 0;
    private int RifleAmmo = 0;
    private int RocketAmmo = 0;
    private int LaserAmmo = 0;

    /// <summary>
    /// Set once L is held and never reset in this class. While true, the scroll wheel is ignored
    /// but number keys still switch weapons.
    /// </summary>
    private bool _lock = false;

    private const int ShotgunMaxAmmo = 50;
    private const int RifleMaxAmmo = 600;
    private const int RocketMaxAmmo = 30;
    private const int LaserMaxAmmo = 30;

    public Animator animator;

    void Start()
    {
        PistolManagerObject.SetActive(true);
        ShotgunManagerObject.SetActive(false);
        RifleManagerObject.SetActive(false);
        RocketManagerObject.SetActive(false);
        LaserManagerObject.SetActive(false);

        // The pistol is index 1, and the animator value starts at 1 to match WeaponIndex.
        animator.SetFloat("weapon", 1f);

        this.GuiHandler.ChangeWeaponIcon(WeaponType.Pistol);
        // 999 stands in the ammo display for the pistol, which keeps no count.
        this.GuiHandler.UpdateAmmoState(999);
    }

    /// <summary>
    /// Plays the pickup sound, then unlocks the weapon even if its ammo is already full. Otherwise
    /// it adds the ammo and clamps it to the cap: 45 shotgun shells plus 10 gives 55, stored as 50.
    /// Pistol and any other type only play the sound.
    /// </summary>
    public void AddAmmo(WeaponType weaponType, int ammo)
    {
        PlayerVocal.Instance.PlayPickupSound();
        if (weaponType == WeaponType.Shotgun)
        {
            ShotgunIsAvailable = true;
            // A full weapon returns before the GUI update; it was already unlocked above.
            if (ShotgunAmmo == ShotgunMaxAmmo)
            {
                return;
            }
            else
            {
                ShotgunAmmo += ammo;
                if (ShotgunAmmo > ShotgunMaxAmmo)
                {
                    ShotgunAmmo = ShotgunMaxAmmo;
                }
                // The GUI shows ammo only for the held weapon, and index 2 is the shotgun.
                if (WeaponIndex == 2)
                {
                    this.GuiHandler.UpdateAmmoState(ShotgunAmmo);
                }
            }
        }
        if (weaponType == WeaponType.Rifle)
        {
            RifleIsAvailable = true;
            if (RifleAmmo == RifleMaxAmmo)
            {
                return;
            }
            else
            {
                RifleAmmo += ammo;
                if (RifleAmmo > RifleMaxAmmo)
                {
                    RifleAmmo = RifleMaxAmmo;
                }
                if (WeaponIndex == 3)
                {
                    this.GuiHandler.UpdateAmmoState(RifleAmmo);
                }
            }
        }
        if (weaponType == WeaponType.RocketLauncher)
        {
            RocketIsAvailable = true;
            if (RocketAmmo == RocketMaxAmmo)
            {
                return;
            }
            else
            {
                RocketAmmo += ammo;
                if (RocketAmmo > RocketMaxAmmo)
                {
                    RocketAmmo = RocketMaxAmmo;
                }
                if (WeaponIndex == 4)
                {
                    this.GuiHandler.UpdateAmmoState(RocketAmmo);
                }
            }
        }
        if (weaponType == WeaponType.Laser)
        {
            LaserIsAvailable = true;
            if (LaserAmmo == LaserMaxAmmo)
            {
                return;
            }
            else
            {
                LaserAmmo += ammo;
                if (LaserAmmo > LaserMaxAmmo)
                {
                    LaserAmmo = LaserMaxAmmo;
                }
                if (WeaponIndex == 5)
                {
                    this.GuiHandler.UpdateAmmoState(LaserAmmo);
                }
            }
        }
    }

    /// <summary>
    /// Spends one round of the given type and shows the new count in the GUI, whichever weapon is
    /// held. At zero it returns without change, so this method never takes a count below zero.
    /// Pistol and other types are ignored.
    /// </summary>
    public void DecreaseWeaponAmmo(WeaponType weaponType)
    {
        if (weaponType == WeaponType.Shotgun)
        {
            if (ShotgunAmmo == 0)
            {
                return;
            }
            else
            {
                ShotgunAmmo--;
                if (ShotgunAmmo < 0)
                {
                    ShotgunAmmo = 0;
                }
                this.GuiHandler.UpdateAmmoState(ShotgunAmmo);
            }
        }
        if (weaponType == WeaponType.Rifle)
        {
            if (RifleAmmo == 0)
            {
                return;
            }
            else
            {
                RifleAmmo--;
                if (RifleAmmo < 0)
                {
                    RifleAmmo = 0;
                }
                this.GuiHandler.UpdateAmmoState(RifleAmmo);
            }
        }
        if (weaponType == WeaponType.RocketLauncher)
        {
            if (RocketAmmo == 0)
            {
                return;
            }
            else
            {
                RocketAmmo--;
                if (RocketAmmo < 0)
                {
                    RocketAmmo = 0;
                }
                this.GuiHandler.UpdateAmmoState(RocketAmmo);
            }
        }
        if (weaponType == WeaponType.Laser)
        {
            if (LaserAmmo == 0)
            {
                return;
            }
            else
            {
                LaserAmmo--;
                if (LaserAmmo < 0)
                {
                    LaserAmmo = 0;
                }
                this.GuiHandler.UpdateAmmoState(LaserAmmo);
            }
        }
    }

    /// <summary>
    /// First clamps any negative count to zero, then reports whether the given weapon has at least
    /// one round. The pistol and any other type always report true.
    /// </summary>
    public bool WeaponHasEnoughAmmo(WeaponType weaponType)
    {
        if (ShotgunAmmo < 0)
        {
            ShotgunAmmo = 0;
        }
        if (RifleAmmo < 0)
        {
            RifleAmmo = 0;
        }
        if (RocketAmmo < 0)
        {
            RocketAmmo = 0;
        }
        if (LaserAmmo < 0)
        {
            LaserAmmo = 0;
        }

        if (weaponType == WeaponType.Shotgun)
        {
            return ShotgunAmmo != 0;
        }
        if (weaponType == WeaponType.Rifle)
        {
            return RifleAmmo != 0;
        }
        if (weaponType == WeaponType.RocketLauncher)
        {
            return RocketAmmo != 0;
        }
        if (weaponType == WeaponType.Laser)
        {
            return LaserAmmo != 0;
        }

        return true;
    }

    void SetTest()
    {
        ShotgunIsAvailable = true;
        RifleIsAvailable = true;
        RocketIsAvailable = true;
        LaserIsAvailable = true;

        ShotgunAmmo = ShotgunMaxAmmo;
        RifleAmmo = RifleMaxAmmo;
        RocketAmmo = RocketMaxAmmo;
        LaserAmmo = LaserMaxAmmo;
    }

    // Update is called once per frame
    void Update()
    {
        // Number keys are checked every frame and the wheel only while unlocked. Both return early
        // while a switch runs, so only one switch happens at a time.
        CheckKeyPressed();
        if (!_lock)
        {
            CheckMouseWheel();
        }

        if (IsAnimating)
        {
            // Hiding the current weapon
            if (animDirection == 1)
            {
                // The blend moves at 7 per second. Going from 1 to below -0.5 takes about 0.21 s
                // (1.5 / 7), and going from -1 to above 1 takes about 0.29 s (2 / 7).
                weapon -= Time.deltaTime * 7f;

                if (weapon < -0.5f)
                {
                    // At the low point the value snaps to -1 and the phase flips. The models and
                    // managers are swapped while the weapon is out of view, and the return skips
                    // writing the blend this frame.
                    weapon = -1f;
                    animDirection = 2;
                    SetWeaponVisibility(NextWeaponIndex);
                    return;
                }
            }

            // Getting the new weapon
            if (animDirection == 2)
            {
                weapon += Time.deltaTime * 7f;

                if (weapon > 1f)
                {
                    // At the end the animator gets the integer index so its weapon value names the
                    // new weapon exactly. WeaponIndex is committed, and the upper-body rotator is
                    // given the new index and re-enabled.
                    weapon = 1f;
                    animator.SetFloat("weapon", NextWeaponIndex);
                    WeaponIndex = NextWeaponIndex;
                    IsAnimating = false;

                    PlayerUpperBodyRotater.SetWeaponIndex(WeaponIndex);
                    PlayerUpperBodyRotater.IsActive = true;
                    return;
                }
            }

            // During the middle of a switch, each frame feeds the current blend to the animator.
            animator.SetFloat("weapon", weapon);
        }
    }

    /// <summary>
    /// Deactivates all five models and managers, then activates the pair for the given index and
    /// sets its GUI icon and ammo. An index outside 1 to 5 leaves everything inactive and the GUI
    /// unchanged.
    /// </summary>
    void SetWeaponVisibility(int nextWeaponIndex)
    {
        PistolObject.SetActive(false);
        ShotgunObject.SetActive(false);
        RifleObject.SetActive(false);
        RocketLauncherObject.SetActive(false);
        LaserObject.SetActive(false);

        if (nextWeaponIndex == 1)
        {
            PistolObject.SetActive(true);
        }
        if (nextWeaponIndex == 2)
        {
            ShotgunObject.SetActive(true);
        }
        if (nextWeaponIndex == 3)
        {
            RifleObject.SetActive(true);
        }
        if (nextWeaponIndex == 4)
        {
            RocketLauncherObject.SetActive(true);
        }
        if (nextWeaponIndex == 5)
        {
            LaserObject.SetActive(true);
        }

        PistolManagerObject.SetActive(false);
        ShotgunManagerObject.SetActive(false);
        RifleManagerObject.SetActive(false);
        RocketManagerObject.SetActive(false);
        LaserManagerObject.SetActive(false);

        if (nextWeaponIndex == 1)
        {
            PistolManagerObject.SetActive(true);
            this.GuiHandler.ChangeWeaponIcon(WeaponType.Pistol);
            this.GuiHandler.UpdateAmmoState(999);
        }

        if (nextWeaponIndex == 2)
        {
            ShotgunManagerObject.SetActive(true);
            this.GuiHandler.ChangeWeaponIcon(WeaponType.Shotgun);
            this.GuiHandler.UpdateAmmoState(ShotgunAmmo);
        }
        if (nextWeaponIndex == 3)
        {
            RifleManagerObject.SetActive(true);
            this.GuiHandler.ChangeWeaponIcon(WeaponType.Rifle);
            this.GuiHandler.UpdateAmmoState(RifleAmmo);
        }
        if (nextWeaponIndex == 4)
        {
            RocketManagerObject.SetActive(true);
            this.GuiHandler.ChangeWeaponIcon(WeaponType.RocketLauncher);
            this.GuiHandler.UpdateAmmoState(RocketAmmo);
        }
        if (nextWeaponIndex == 5)
        {
            LaserManagerObject.SetActive(true);
            this.GuiHandler.ChangeWeaponIcon(WeaponType.Laser);
            this.GuiHandler.UpdateAmmoState(LaserAmmo);
        }
    }

    /// <summary>
    /// Starts a switch in the hide phase at full blend and plays the change sound. It also disables
    /// the upper-body rotator until Update commits the new weapon. NextWeaponIndex must be set
    /// before this is called.
    /// </summary>
    private void ResetAnimationTime()
    {
        animDirection = 1;
        weapon = 1f;
        IsAnimating = true;
        PlayerUpperBodyRotater.IsActive = false;
        WeaponChangeAudio.Play();
    }

    /// <summary>
    /// Scrolling up cycles forward through unlocked weapons and wraps from 5 to 1; scrolling down
    /// cycles backward and wraps from 1 to 5. Locked indices are skipped by falling through to the
    /// next check. For example, with the rifle (3) held and only the shotgun unlocked, scrolling up
    /// tries 4 and 5, finds both locked and lands on the pistol, while scrolling down picks the
    /// shotgun.
    /// </summary>
    void CheckMouseWheel()
    {
        if (IsAnimating)
        {
            return;
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            // With only the pistol unlocked there is nothing to switch to, so no switch or sound
            // starts.
            if (WeaponIndex == 1 && !ShotgunIsAvailable && !RifleIsAvailable && !RocketIsAvailable && !LaserIsAvailable)
            {
                return;
            }

            PlayerUpperBodyRotater.IsActive = false;
            int index = WeaponIndex + 1;

            if (index == 6)
            {
                index = 1;
            }

            if (index == 1)
            {
                NextWeaponIndex = 1;
                ResetAnimationTime();
                return;
            }

            //Shotgun
            if (index == 2 && ShotgunIsAvailable)
            {
                NextWeaponIndex = 2;
                ResetAnimationTime();
                return;
            }
            if (index == 2 && !ShotgunIsAvailable)
            {
                index = 3;
            }

            //Rifle
            if (index == 3 && RifleIsAvailable)
            {
                NextWeaponIndex = 3;
                ResetAnimationTime();
                return;
            }
            if (index == 3 && !RifleIsAvailable)
            {
                index = 4;
            }

            //Rocket Launcher
            if (index == 4 && RocketIsAvailable)
            {
                NextWeaponIndex = 4;
                ResetAnimationTime();
                return;
            }
            if (index == 4 && !RocketIsAvailable)
            {
                index = 5;
            }

            //Laser
            if (index == 5 && LaserIsAvailable)
            {
                NextWeaponIndex = 5;
                ResetAnimationTime();
                return;
            }

            // Reached when every index from here up to 5 is locked, so the switch wraps to the
            // pistol.
            NextWeaponIndex = 1;
            ResetAnimationTime();
            return;
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            if (WeaponIndex == 1 && !ShotgunIsAvailable && !RifleIsAvailable && !RocketIsAvailable && !LaserIsAvailable)
            {
                return;
            }

            PlayerUpperBodyRotater.IsActive = false;
            int index = WeaponIndex - 1;

            // Scrolling down from the pistol wraps to the laser end and searches downward.
            if (index == 0)
            {
                index = 5;
            }

            //Laser
            if (index == 5 && LaserIsAvailable)
            {
                NextWeaponIndex = 5;
                ResetAnimationTime();
                return;
            }
            if (index == 5 && !LaserIsAvailable)
            {
                index = 4;
            }

            //Rocket Launcher
            if (index == 4 && RocketIsAvailable)
            {
                NextWeaponIndex = 4;
                ResetAnimationTime();
                return;
            }
            if (index == 4 && !RocketIsAvailable)
            {
                index = 3;
            }

            //Rifle
            if (index == 3 && RifleIsAvailable)
            {
                NextWeaponIndex = 3;
                ResetAnimationTime();
                return;
            }
            if (index == 3 && !RifleIsAvailable)
            {
                index = 2;
            }

            //Shotgun
            if (index == 2 && ShotgunIsAvailable)
            {
                NextWeaponIndex = 2;
                ResetAnimationTime();
                return;
            }
            if (index == 2 && !ShotgunIsAvailable)
            {
                index = 1;
            }

            //Pistol
            if (index == 1)
            {
                NextWeaponIndex = 1;
                ResetAnimationTime();
                return;
            }
        }
    }

    /// <summary>
    /// Keys 1 to 5 select a weapon when released, but only if it is not already held and is
    /// unlocked; the pistol is always available. L is read even during a switch. When several keys
    /// are released in the same frame, each later check overwrites NextWeaponIndex and restarts the
    /// switch, so the highest eligible key wins.
    /// </summary>
    void CheckKeyPressed()
    {
        if (Input.GetKey(KeyCode.L))
        {
            _lock = true;
        }

        if (IsAnimating)
        {
            return;
        }

        if (Input.GetKeyUp(KeyCode.Alpha1) && WeaponIndex != 1)
        {
            NextWeaponIndex = 1;
            ResetAnimationTime();
        }
        if (Input.GetKeyUp(KeyCode.Alpha2) && WeaponIndex != 2 && ShotgunIsAvailable)
        {
            NextWeaponIndex = 2;
            ResetAnimationTime();
        }
        if (Input.GetKeyUp(KeyCode.Alpha3) && WeaponIndex != 3 && RifleIsAvailable)
        {
            NextWeaponIndex = 3;
            ResetAnimationTime();
        }
        if (Input.GetKeyUp(KeyCode.Alpha4) && WeaponIndex != 4 && RocketIsAvailable)
        {
            NextWeaponIndex = 4;
            ResetAnimationTime();
        }
        if (Input.GetKeyUp(KeyCode.Alpha5) && WeaponIndex != 5 && LaserIsAvailable)
        {
            NextWeaponIndex = 5;
            ResetAnimationTime();
        }
    }
}
