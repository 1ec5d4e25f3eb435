/*
 * Drives a flying car enemy through a phase machine. It waits in Idle until TriggerCar reports the
 * second floor, then rises in GoUp. Once it reaches firing height it hovers near the player,
 * toggling its twin guns, while TriggerCar switches it between the two floor phases. Update
 * computes a target position into calcX, calcY and calcZ, and LateUpdate writes it, but only in
 * the two shooting phases. Setting IsEndAnimation overrides all of this on each frame: the car
 * steers toward FlyingCarDestroyerCube with its virtual camera switched on and the gun loop sound
 * stopped.
 */
using Cinemachine;
using UnityEngine;

public class FlyingCarAI : MonoBehaviour
{
    public AudioSource Flying_Loop_Audio;
    public AudioSource Flying_Start_Audio;
    public AudioSource Minigun_Start_Audio;
    public AudioSource Minigun_Loop_Audio;
    public AudioSource Minigun_End_Audio;
    public RotateToPlayer RotateToPlayerScript;
    public Animator FireAnimator;
    public Transform LeftFireHole;
    public Transform RightFireHole;
    public GameObject ProjectilePrefab;
    public GameObject FlyingCarDestroyerCube;
    public GameObject MyVirtualCamera;

    public bool IsEndAnimation;
    /// <summary>
    /// Ensures the virtual camera is switched on only once, on the first end-animation frame.
    /// </summary>
    private bool IsEndAnimationTriggered;

    /// <summary>
    /// Time at which isFiring flips next.
    /// </summary>
    float nextFireTimeEnd = 0;

    /// <summary>
    /// Starting x position; ShootAtSecondFloor drifts the car back to it.
    /// </summary>
    private float saveX;

    /// <summary>
    /// Seconds between volleys. Each volley spawns two projectiles, so at most about ten appear per
    /// second while firing.
    /// </summary>
    const float firingRate = 0.2f;
    float firingTime = 0f;

    bool isFiring = false;
    private GameObject PlayerCenter;
    private GUIStyle headStyle = new GUIStyle();
    private float calcX;
    private float calcY;
    private float calcZ;

    enum AnimationPhase
    {
        Idle,
        GoUp,
        ShootAtSecondFloor,
        ShootAtFirstFloor,
        Destroying
    }

    AnimationPhase animationPhase = AnimationPhase.Idle;
    private float nextAnimationTimeEnd = -1;
    private int skipStep = 0;

    // Start is called before the first frame update
    void Start()
    {
        headStyle.fontSize = 30;
        PlayerCenter = GameObject.FindWithTag("Player_Center");
        saveX = gameObject.transform.position.x;
    }

    void OnGUI()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerCenter == null)
        {
            PlayerCenter = GameObject.FindWithTag("Player_Center");
        }

        // Interpolation factor for every Lerp below. Each frame the car closes 0.4 × deltaTime of
        // the remaining gap, about 0.67% per frame at 60 fps, so it eases out and slows as it
        // nears the target.
        var k = Time.deltaTime * 0.4f;
        if (PauseMenu.IsPaused)
        {
            return;
        }

        if (IsEndAnimation)
        {
            if (!IsEndAnimationTriggered)
            {
                IsEndAnimationTriggered = true;
                MyVirtualCamera.SetActive(true);
            }

            // Forcing this phase keeps LateUpdate applying the calc values. The return below skips
            // the firing toggle and the phase logic.
            animationPhase = AnimationPhase.ShootAtFirstFloor;

            calcX = gameObject.transform.position.x;
            // Below z 195 the car aims 18 units above the cube's height; otherwise it aims at the
            // cube's own height. x stays where it is.
            if (gameObject.transform.position.z < 195f)
            {
                calcY = Mathf.Lerp(gameObject.transform.position.y, FlyingCarDestroyerCube.transform.position.y + 18f, k);
            }
            else
            {
                calcY = Mathf.Lerp(gameObject.transform.position.y, FlyingCarDestroyerCube.transform.position.y, k);
            }
            calcZ = Mathf.Lerp(gameObject.transform.position.z, FlyingCarDestroyerCube.transform.position.z, k);
            Minigun_Loop_Audio.Stop();

            return;
        }

        // While isFiring is set, a volley fires every firingRate seconds.
        if (isFiring && Time.time > firingTime)
        {
            firingTime = Time.time + firingRate;
            CreateProjectiles();
        }

        // Idle and GoUp never fire. In the shooting phases the guns alternate between four seconds
        // on and four seconds off.
        if (Time.time > nextFireTimeEnd && animationPhase != AnimationPhase.Idle && animationPhase != AnimationPhase.GoUp)
        {
            isFiring = !isFiring;

            nextFireTimeEnd = Time.time + 4;
            if (!isFiring)
            {
                FireAnimator.SetTrigger("ShootOff");
                Minigun_Loop_Audio.Stop();
                Minigun_End_Audio.Play();
            }

            if (isFiring)
            {
                FireAnimator.SetTrigger("ShootOn");
                Minigun_Loop_Audio.Play();
            }
        }

        if (animationPhase == AnimationPhase.GoUp)
        {
            // GoUp moves the car itself, because LateUpdate ignores this phase. The car eases
            // toward y -11.76, and the phase ends once y passes -18; from then on the car settles
            // at -18.
            var y = Mathf.Lerp(gameObject.transform.position.y, -11.76f, k);
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, y, gameObject.transform.position.z);
            if (gameObject.transform.position.y > -18f)
            {
                animationPhase = AnimationPhase.ShootAtSecondFloor;
                RotateToPlayerScript.ChangePlayerLookAtState(true);
                // The first toggle comes one second later and turns the guns on, since isFiring is
                // still false at that point.
                nextFireTimeEnd = Time.time + 1;
                Flying_Loop_Audio.Play();
            }
        }

        if (animationPhase == AnimationPhase.ShootAtSecondFloor)
        {
            if (PlayerCenter == null)
            {
                PlayerCenter = GameObject.FindWithTag("Player_Center");
            }

            calcY = Mathf.Lerp(gameObject.transform.position.y, -18f, k);
            // Follows the player's z only, while x returns to saveX.
            calcZ = Mathf.Lerp(gameObject.transform.position.z, PlayerCenter.transform.position.z, k);
            calcX = Mathf.Lerp(gameObject.transform.position.x, saveX, k);
        }

        if (animationPhase == AnimationPhase.ShootAtFirstFloor)
        {
            calcX = Mathf.Lerp(gameObject.transform.position.x, 0, k);
            calcY = Mathf.Lerp(gameObject.transform.position.y, -7f, k);
            // Keeps the car 12 units from the player on whichever side of them it is. For example,
            // car z 20 and player z 15 give a target of 27. Once the car is past z 30, the target
            // is always the player's z minus 12.
            if (gameObject.transform.position.z > PlayerCenter.transform.position.z)
            {
                var newDistanceZ = PlayerCenter.transform.position.z + 12;
                calcZ = Mathf.Lerp(gameObject.transform.position.z, newDistanceZ, k);
            }
            else
            {
                var newDistanceZ = PlayerCenter.transform.position.z - 12;
                calcZ = Mathf.Lerp(gameObject.transform.position.z, newDistanceZ, k);
            }

            if (gameObject.transform.position.z > 30f)
            {
                var newDistanceZ = PlayerCenter.transform.position.z - 12;
                calcZ = Mathf.Lerp(gameObject.transform.position.z, newDistanceZ, k);
            }
        }
    }

    private void LateUpdate()
    {
        // Runs after Update. Idle leaves the car's position alone, and GoUp has already moved the
        // car in Update.
        if (animationPhase == AnimationPhase.ShootAtFirstFloor || animationPhase == AnimationPhase.ShootAtSecondFloor)
        {
            gameObject.transform.position = new Vector3(calcX, calcY, calcZ);
        }
    }

    void CreateProjectiles()
    {
        Instantiate(ProjectilePrefab, new Vector3(LeftFireHole.transform.position.x, LeftFireHole.transform.position.y, LeftFireHole.transform.position.z), Quaternion.identity);
        Instantiate(ProjectilePrefab, new Vector3(RightFireHole.transform.position.x, RightFireHole.transform.position.y, RightFireHole.transform.position.z), Quaternion.identity);
    }

    /// <summary>
    /// Only a SecondFloor report starts the car from Idle. After GoUp, reports switch it between
    /// the two floor phases. Reports that arrive during GoUp, and FirstFloor reports while Idle,
    /// change nothing.
    /// </summary>
    internal void TriggerCar(FloorType floorType)
    {
        if (animationPhase == AnimationPhase.Idle && floorType == FloorType.SecondFloor)
        {
            Flying_Start_Audio.Play();
            animationPhase = AnimationPhase.GoUp;
            nextAnimationTimeEnd = Time.time + 3;
        }

        if (floorType == FloorType.FirstFloor && animationPhase != AnimationPhase.Idle && animationPhase != AnimationPhase.GoUp)
        {
            animationPhase = AnimationPhase.ShootAtFirstFloor;
            nextAnimationTimeEnd = Time.time + 3;
        }

        if (floorType == FloorType.SecondFloor && animationPhase != AnimationPhase.Idle && animationPhase != AnimationPhase.GoUp)
        {
            animationPhase = AnimationPhase.ShootAtSecondFloor;
            nextAnimationTimeEnd = Time.time + 3;
        }
    }
}
