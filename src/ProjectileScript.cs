/*
 * Drives one fired projectile from launch to impact. On its first Update it aims at the
 * mouse-centre object and sets a launch velocity that depends on the weapon type. Rockets may then
 * home on an enemy picked by the mouse detector, and lasers are held on a fixed x plane while they
 * fly. OnTriggerEnter filters contacts by layer mask and applies weapon-specific damage or body
 * explosions through AlienColConnector. It then spawns impact effects and destroys the projectile.
 * A laser that hits an alien part instead sticks to it and registers with its connector; when its
 * countdown ends, either the connector's DestroyAllLaser or its own DestroyLaser removes it and
 * spawns the explosion.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class ProjectileScript : MonoBehaviour
{
    public WeaponType WeaponType;
    public GameObject ExplosionObj;
    public GameObject AdditionalEffect;
    public GameObject AudioSfx;
    public AudioSource AudioEffect1;
    /// <summary>
    /// When set, the object acts as a rocket's blast. It is never marked triggered, so it keeps
    /// reacting for its whole lifetime and explodes every alien body part it touches.
    /// </summary>
    public bool IsExplosion;

    /// <summary>
    /// Stays false until the first Update that matches one of the five handled weapon types. Launch
    /// direction and speed are then set once, and this becomes true.
    /// </summary>
    private bool init = false;
    private Transform mouseTransform;
    private MouseEnemyDetector MouseEnemyDetectorScript;

    public LayerMask CollisonMask;
    public LifeTimeScript LifeTimeScript;
    public GameObject RichocetPrefab;
    public GameObject ShieldRichocetPrefab;
    public GameObject GreenBloodParticles;
    public GameObject RichocetParticles;

    /// <summary>
    /// Layer index compared with the contacted collider's layer to decide whether a hit is on an
    /// alien part, whose AlienColConnector is then fetched.
    /// </summary>
    private const int AlienBodyPartLayer = 12;

    /// <summary>
    /// X coordinate captured in Start; a flying laser is snapped back to it every frame.
    /// </summary>
    private float fixed_x;
    /// <summary>
    /// Transform of the alien part a laser has stuck to. A non-null value marks the laser as
    /// attached.
    /// </summary>
    private Transform StickTo;
    /// <summary>
    /// World-space offset from the struck part to the laser, captured at impact and re-applied
    /// every frame so the laser rides along with the part.
    /// </summary>
    private Vector3 StickOffset;
    private GameObject ElectroBall;
    private bool AlreadyTriggered;
    private bool FirstLaser;
    /// <summary>
    /// Absolute Time.time at which an attached laser detonates: the impact time plus 4.766 seconds.
    /// </summary>
    private float CountDownToExplosion;
    private AlienColConnector AlienColConnector;
    /// <summary>
    /// Surface class used for pistol impact effects; set in OnTriggerEnter and read by
    /// CreateAudioSFXAndVFX.
    /// </summary>
    private HitType HitType;

    public bool isTriggered;
    /// <summary>
    /// Speed restored along the current facing when a homing rocket loses its target.
    /// </summary>
    private float magnitude = 15f;

    /// <summary>
    /// Caches the mouse-centre transform, which every launch branch in Update aims at, and its
    /// MouseEnemyDetector, which only rockets query for a homing target.
    /// </summary>
    void Start()
    {
        var mouseObj = GameObject.FindWithTag("Mouse_Center");
        if (mouseObj != null)
        {
            mouseTransform = mouseObj.transform;
            MouseEnemyDetectorScript = mouseObj.GetComponent<MouseEnemyDetector>();
        }

        if (WeaponType == WeaponType.Laser)
        {
            fixed_x = transform.position.x;
        }

        if (WeaponType == WeaponType.Pistol)
        {
            fixed_x = mouseTransform.position.x;
        }
    }

    private Transform selectedEnemy;
    private Rigidbody rb;
    private bool alreadyFollowEnemy;

    /// <summary>
    /// Runs in three steps each frame: homing, then the one-time launch, then laser pinning or
    /// following. Because homing comes before launch, a rocket that picks an enemy on its first
    /// frame starts steering on the next frame.
    /// </summary>
    void Update()
    {
        // homing
        if (selectedEnemy != null)
        {
            // Homing moves 60 units per second straight at the target through MovePosition; at 60
            // fps each step is 1 unit. Velocity is not used while homing, so the branch below must
            // give the rocket a velocity again.
            var aim = (selectedEnemy.position - transform.position).normalized;
            var speed = 60f;
            var distanceThisFrame = speed * aim * Time.deltaTime;
            var newPosition = transform.position + distanceThisFrame;
            transform.LookAt(newPosition);
            rb.MovePosition(newPosition);
            alreadyFollowEnemy = true;
        }
        else if(alreadyFollowEnemy)
        {
            // The target is gone (a destroyed Unity object compares equal to null). The rocket
            // resumes free flight once, along its last facing, at magnitude speed.
            alreadyFollowEnemy = false;
            rb.velocity = transform.forward * magnitude;
        }

        if (!init)
        {
            // A rocket gets a homing target only when the detector exists and the body is not
            // kinematic. Without a target it flies straight at 10 units per second; a kinematic
            // rocket gets no velocity here.
            if (WeaponType == WeaponType.RocketLauncher)
            {
                transform.LookAt(mouseTransform);
                rb = GetComponent<Rigidbody>();
                if (MouseEnemyDetectorScript != null && !rb.isKinematic)
                {
                    selectedEnemy = MouseEnemyDetectorScript.GetSelectedEnemy();
                    if(selectedEnemy == null)
                    {
                        rb.velocity = transform.forward * 10f;
                    }
                }
                else if(!rb.isKinematic)
                {
                    rb.velocity = transform.forward * 10f;
                }

                init = true;
            }

            // Lasers launch at 10 units per second; shotguns, pistols and rifles launch at 30.
            if (WeaponType == WeaponType.Laser)
            {
                transform.LookAt(mouseTransform);
                GetComponent<Rigidbody>().velocity = transform.forward * 10f;
                init = true;
            }

            if (WeaponType == WeaponType.Shotgun || WeaponType == WeaponType.ShotgunBig)
            {
                transform.LookAt(mouseTransform);
                GetComponent<Rigidbody>().velocity = transform.forward * 30f;
                init = true;
            }

            if (WeaponType == WeaponType.Pistol || WeaponType == WeaponType.Rifle)
            {
                transform.LookAt(mouseTransform);
                GetComponent<Rigidbody>().velocity = transform.forward * 30f;
                init = true;
            }
        }

        // A flying laser faces along its velocity and is pinned to fixed_x, so it moves only in
        // the y-z plane. Once stuck, it and its effect ball follow the alien part at the stored
        // offset.
        if (WeaponType == WeaponType.Laser)
        {
            if (StickTo == null)
            {
                var rotation = Quaternion.LookRotation(GetComponent<Rigidbody>().velocity, Vector3.up);
                transform.rotation = rotation;
                transform.position = new Vector3(fixed_x, transform.position.y, transform.position.z);
            }
            else
            {
                transform.position = new Vector3(StickTo.position.x + StickOffset.x, StickTo.position.y + StickOffset.y,
                    StickTo.position.z + StickOffset.z);

                ElectroBall.transform.position = new Vector3(StickTo.position.x + StickOffset.x,
                    StickTo.position.y + StickOffset.y, StickTo.position.z + StickOffset.z);

                // When the countdown passes, a laser that holds a connector asks it to destroy
                // every registered laser; otherwise the laser destroys only itself.
                if (Time.time > CountDownToExplosion)
                {
                    if (AlienColConnector != null)
                    {
                        AlienColConnector.DestroyAllLaser();
                    }
                    else
                    {
                        DestroyLaser();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rejects repeat contacts and any layer outside CollisonMask, then handles the hit by weapon
    /// type. Every path ends by destroying the projectile, except for a rocket's explosion object,
    /// a laser that has just stuck, and a laser that is already attached.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (isTriggered)
        {
            return;
        }

        if (other == null || other.gameObject == null)
        {
            return;
        }

        // Tests the contact layer's bit in the mask; for example, layer 12 tests the bit with
        // value 4096.
        if ((CollisonMask & 1 << other.gameObject.layer) == 0)
        {
            return;
        }

        // A projectile is handled on its first qualifying contact only; any later overlaps return
        // early. An explosion object handles every contact for its whole lifetime.
        isTriggered = !IsExplosion;

        if (WeaponType == WeaponType.RocketLauncher)
        {
            // An explosion instance explodes each alien body part it touches and is never
            // destroyed in this method.
            if (IsExplosion)
            {
                if (AlienBodyPartLayer == other.gameObject.layer)
                {
                    other.gameObject.GetComponent<AlienColConnector>().ExplodeBody();
                }
                return;
            }
            else
            {
                // The rocket itself spawns the explosion object at the impact point, deals 100
                // damage to a struck alien part and is destroyed, whatever it hit.
                Instantiate(ExplosionObj, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);

                if (AlienBodyPartLayer == other.gameObject.layer)
                {
                    var connector = other.gameObject.GetComponent<AlienColConnector>();
                    if (connector != null)
                    {
                        connector.Damage(100);
                    }
                }

                Destroy(gameObject);
                return;
            }
        }

        // Classifies pistol hits for effects. A collider named AlienShieldCube counts as shield;
        // an alien part whose parent name starts with the spine or head prefix counts as body; any
        // other alien part counts as wall. A contact matching none of these leaves HitType at its
        // default value.
        if (WeaponType == WeaponType.Pistol)
        {
            if (other.gameObject.name == "AlienShieldCube")
            {
                HitType = HitType.Shield;
            }
            if (AlienBodyPartLayer == other.gameObject.layer)
            {
                if (other.transform.parent != null && other.transform.parent.gameObject != null)
                {
                    if (other.transform.parent.gameObject.name.StartsWith("mixamorig1:Spine") ||
                        other.transform.parent.gameObject.name.StartsWith("mixamorig1:Head"))
                    {
                        HitType = HitType.EnemyBody;
                    }
                    else
                    {
                        HitType = HitType.Wall;
                    }
                }
                else
                {
                    HitType = HitType.Wall;
                }


                if (other.gameObject.tag == "AlienHead")
                {
                    other.gameObject.GetComponent<AlienColConnector>().Damage(10);
                }

                if (other.gameObject.tag == "AlienBody")
                {
                    other.gameObject.GetComponent<AlienColConnector>().Damage(5);
                }
            }
        }

        // Damage per tag is head/body: pistol 10/5, shotgun 75/30, rifle 5/3. The big shotgun
        // explodes the body on either tag.
        if (WeaponType == WeaponType.Shotgun)
        {
            if (AlienBodyPartLayer == other.gameObject.layer)
            {
                if (other.gameObject.tag == "AlienHead")
                {
                    other.gameObject.GetComponent<AlienColConnector>().Damage(75);
                }

                if (other.gameObject.tag == "AlienBody")
                {
                    other.gameObject.GetComponent<AlienColConnector>().Damage(30);
                }
            }
        }

        if (WeaponType == WeaponType.ShotgunBig)
        {
            if (AlienBodyPartLayer == other.gameObject.layer)
            {
                if (other.gameObject.tag == "AlienHead")
                {
                    other.gameObject.GetComponent<AlienColConnector>().ExplodeBody();
                }

                if (other.gameObject.tag == "AlienBody")
                {
                    other.gameObject.GetComponent<AlienColConnector>().ExplodeBody();
                }
            }
        }

        if (WeaponType == WeaponType.Rifle)
        {
            if (AlienBodyPartLayer == other.gameObject.layer)
            {
                if (other.gameObject.tag == "AlienHead")
                {
                    other.gameObject.GetComponent<AlienColConnector>().Damage(5);
                }

                if (other.gameObject.tag == "AlienBody")
                {
                    other.gameObject.GetComponent<AlienColConnector>().Damage(3);
                }
            }
        }

        if (WeaponType == WeaponType.Laser)
        {
            // A laser's first hit on a tagged alien part does the following: adds 30 seconds of
            // lifetime, plays the attach sound only if no laser is on that part yet, arms the
            // countdown and registers with the connector. It also turns kinematic so Update can
            // move it directly.
            if (!AlreadyTriggered)
            {
                if (AlienBodyPartLayer == other.gameObject.layer)
                {
                    if (other.gameObject.tag == "AlienHead" || other.gameObject.tag == "AlienBody")
                    {
                        LifeTimeScript.AddMoreTime(30f);
                        // FirstLaser is read again in DestroyLaser, so only the first laser on a
                        // part spawns the explosion sound object.
                        FirstLaser = other.gameObject.GetComponent<AlienColConnector>().GetLaserCount() == 0;
                        if (FirstLaser)
                        {
                            AudioEffect1.Play();
                        }
                        CountDownToExplosion = Time.time + 4.766f;
                        AlienColConnector = other.gameObject.GetComponent<AlienColConnector>();
                        AlienColConnector.RegisterLaser(gameObject);
                        var rb = gameObject.GetComponent<Rigidbody>();
                        rb.isKinematic = true;
                        rb.useGravity = false;
                        StickTo = other.gameObject.transform;
                        StickOffset = new Vector3(gameObject.transform.position.x - other.gameObject.transform.position.x,
                            gameObject.transform.position.y - other.gameObject.transform.position.y,
                            gameObject.transform.position.z - other.gameObject.transform.position.z);
                        // The effect ball is kept so Update can carry it with the laser and
                        // DestroyLaser can remove it.
                        ElectroBall = Instantiate(AdditionalEffect, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
                        AlreadyTriggered = true;
                        // Returning here skips the final Destroy, which keeps the stuck laser
                        // alive until its countdown ends.
                        return;
                    }
                }
            }
        }

        // do nothing here if laser has touch already a target and is attached to an alien somewhere
        if (WeaponType == WeaponType.Laser && StickTo != null)
        {
            return;
        }

        // Only the pistol spawns impact effects, using the HitType chosen above.
        if (WeaponType == WeaponType.Pistol)
        {
            CreateAudioSFXAndVFX();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Shield and wall hits both get ricochet sparks plus a ricochet prefab, with a separate prefab
    /// for shields. Body hits get green blood, and any other HitType spawns nothing.
    /// </summary>
    private void CreateAudioSFXAndVFX()
    {
        if (HitType == HitType.Shield)
        {
            Instantiate(ShieldRichocetPrefab, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
            Instantiate(RichocetParticles, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
        }
        if (HitType == HitType.Wall)
        {
            Instantiate(RichocetPrefab, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
            Instantiate(RichocetParticles, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
        }
        if (HitType == HitType.EnemyBody)
        {
            Instantiate(GreenBloodParticles, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
        }
    }

    /// <summary>
    /// Ends a laser: it spawns the explosion, adds the sound object only if this was the first
    /// laser on its part, then removes the effect ball and the laser. Update calls it when the
    /// laser has no connector.
    /// </summary>
    internal void DestroyLaser()
    {
        Instantiate(ExplosionObj, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
        if (FirstLaser)
        {
            Instantiate(AudioSfx, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
        }

        if (ElectroBall != null)
        {
            Destroy(ElectroBall);
        }

        Destroy(gameObject);
    }
}
