/*
 * Drives an enemy that walks along z, turns at boundary triggers, tracks and shoots the player,
 * and raises a shield after repeated hits. Update chooses requested states and eases the
 * Animator's "anim" and "aim" floats, while the Next* requests are only committed in LateUpdate
 * once nextActionTime has passed, which happens every movingTime seconds or at once when a caller
 * sets it to 0. FixedUpdate turns zInput into z velocity. Facing is stored in localScale.z as 1
 * for right and -1 for left, and CheckFacingDirection flips it to match PlayerLookAt or the facing
 * direction. Trigger is called from outside on each hit and switches between pursuit and shield
 * mode.
 */
using UnityEngine;

public class AlienEnemyAI : MonoBehaviour
{
    public LayerMask groundLayer;
    public Transform groundCheck;
    public Animator animator;
    public Animator shootAnimator;
    public PlayerLookAt PlayerLookAt;
    public AlienEnemyBoneRotator AlienEnemyBoneRotator;
    [HideInInspector]
    public bool running;
    [HideInInspector]
    public bool backwards;

    //If true, player has to beat the enemy
    public bool DontMove;

    public bool FollowPlayer;

    private float moveSpeed = 2f;
    private float jumpForce = 15f;
    private float checkRadius = 0.3f;
    private float jumpTime = 0.1f;
    /// <summary>
    /// Seconds between commits of the requested states in LateUpdate.
    /// </summary>
    private float movingTime = 2f;
    private bool isGrounded;
    private bool lookAtPlayer = false;
    /// <summary>
    /// The player's center must be closer than this to the enemy before any sight raycast is cast.
    /// </summary>
    public float MAX_PLAYER_DISTANCE = 18.5f;

 
    private Rigidbody rb;
    private float zInput;
    /// <summary>
    /// LateUpdate commits requested states once Time.time passes this; setting it to 0 forces a
    /// commit on the next frame.
    /// </summary>
    private float nextActionTime = 0;
    private bool needUpdateAnimation = false;
    /// <summary>
    /// currentAnim is the value being eased toward the target nextAnim for the "anim" float; the
    /// aim pair below works the same way for "aim".
    /// </summary>
    private float currentAnim = 0f;
    private float nextAnim = 0f;
    private float lerpedAnim = 0;
    private float currentAim = 0f;
    private float nextAim = 0f;
    private float lerpedAim = 0f;

    /// <summary>
    /// Earliest time the next shot may fire; every shot and every shield drop set it one second
    /// ahead.
    /// </summary>
    private float nextFireRate = 0f;

    // Grab Player last known position
    private GameObject PlayerCenter;
    private bool PlayerInSight = false;
    private int PlayerLayer;

    //Raycast range mask
    public LayerMask raycastLayerMask;

    //Eyetransform for raycast shoot
    public Transform EnemyEye;
    //Enemy Bullet particle prefab
    public GameObject AlienBullet;
    //Alien gun transform for blust effect
    public GameObject BulletHole;
    //Alien gun shoot sound
    public AudioSource ShootingAudio;

    //Head and Body collider on machine
    //Alien deactivate aim in sheild mode
    public GameObject HeadCollider;
    public GameObject BodyCollider;
    public BoxCollider BoxCollider;

    //Shileds the enemy uses if health is low
    public GameObject ShieldObj;
    public AlienEnemyBoneRotator AlienEnemyBoneRotatorScript;

    private bool ShieldActivated = false;
    //count up to activate shield
    private int bodyHitCount = 0;

    /// <summary>
    /// The shield stays up until this time, and each Trigger call pushes it 1.5 seconds ahead, so
    /// steady hits keep the shield raised.
    /// </summary>
    private float waitForAttack = 0f;

    private AlienVocalManager AlienVocalScript;

    private GUIStyle headStyle = new GUIStyle();

    enum Direction
    {
        Idle,
        Left,
        Right
    }
    /// <summary>
    /// FacingDirection is re-read from localScale.z, while MovingDirection picks the sign of zInput
    /// while walking.
    /// </summary>
    private Direction FacingDirection;
    private Direction MovingDirection;

    enum UpperBodyStates
    {
        Rifle_Idle,
        Rifle_Fire,
        Shield_Crouch_Idle,
        Shield_Idle
    }
    enum LowerBodyStates
    {
        Idle,
        Crouch,
        Crouch_Shield,
        Shield_Idle,
        Walk,
        Walk_Backward,
        Running,
        Running_Backward
    }

    /// <summary>
    /// The two committed states decide the Animator targets and movement; the Next fields hold
    /// requests that only take effect when LateUpdate commits them.
    /// </summary>
    private LowerBodyStates LowerBodyState;
    private UpperBodyStates UpperBodyState;
    private LowerBodyStates NextLowerBodyState;
    private UpperBodyStates NextUpperBodyState;

    // Start is called before the first frame update
    void Start()
    {
        ShieldObj.SetActive(false);
        rb = GetComponent<Rigidbody>();
        // The first commit therefore happens movingTime (2) seconds after Start.
        nextActionTime = Time.time + movingTime;
        FacingDirection = Direction.Left;
        MovingDirection = Direction.Left;
        LowerBodyState = LowerBodyStates.Idle;
        NextLowerBodyState = LowerBodyStates.Idle;
        UpperBodyState = UpperBodyStates.Rifle_Idle;
        // Because this differs from Rifle_Idle, the first commit switches the upper body and sets
        // nextAim to 1.
        NextUpperBodyState = UpperBodyStates.Rifle_Fire;
        lookAtPlayer = true;

        headStyle.fontSize = 30;

        // If null, player is not in simulation
        PlayerCenter = GameObject.FindWithTag("Player_Center");

        GameObject obj = GameObject.FindWithTag("Alien_Vocal");
        if (obj != null)
        {
            AlienVocalScript = obj.GetComponent<AlienVocalManager>();
        }

        PlayerLayer = LayerMask.NameToLayer("Player");

        if (DontMove)
        {
            NextLowerBodyState = LowerBodyStates.Idle;
        }

        if (FollowPlayer)
        {
            lookAtPlayer = true;
            // Setting the committed state directly means the pending Rifle_Fire request no longer
            // differs, so the first commit leaves nextAim unchanged.
            UpperBodyState = UpperBodyStates.Rifle_Fire;
        }
    }

    // Add enemy trigger
    internal void Trigger()
    {
        // A call that pushes the count past 2 raises the shield unless it is already up or
        // DontMove is set; any other call, including one while shielded, switches to following the
        // player and requests Walk.
        bodyHitCount++;
        waitForAttack = Time.time + 1.5f;

        if (bodyHitCount > 2 && !ShieldActivated && !DontMove)
        {
            // Stopping AlienEnemyBoneRotator halts its per-frame bone posing while the shield is
            // up.
            AlienEnemyBoneRotatorScript.IsActive = false;
            ShieldActivated = true;
            // Zeroing the timer makes LateUpdate commit the Shield_Idle states on this frame
            // instead of after up to movingTime seconds.
            nextActionTime = 0;
            nextAnim = 5.0f;
            nextAnim = 2.0f;
            NextLowerBodyState = LowerBodyStates.Shield_Idle;
            NextUpperBodyState = UpperBodyStates.Shield_Idle;
            ShieldObj.SetActive(true);
        }
        else
        {
            FollowPlayer = true;
            NextLowerBodyState = LowerBodyStates.Walk;
            nextActionTime = 0;
            UpdateFacingDirection();
            CheckFacingDirection();
        }
    }

    /// <summary>
    /// Sets both directions from localScale.z; a z scale other than exactly 1 or -1 leaves them as
    /// they were.
    /// </summary>
    private void UpdateFacingDirection()
    {
        if (transform.localScale.z == 1)
        {
            FacingDirection = Direction.Right;
            MovingDirection = Direction.Right;
        }

        else
        if (transform.localScale.z == -1)
        {
            FacingDirection = Direction.Left;
            MovingDirection = Direction.Left;
        }
    }

    // Update player walking direction based on the boundary on the ground
    // Check alien enemy tag in inspector view
    private void OnTriggerEnter(Collider collider)
    {
        // The boundary is recognized only by object name, so the trigger must be named exactly
        // "AlienBoundary".
        if (collider.name == "AlienBoundary")
        {
            Debug.Log("Alien collide an Bouindary!");
            TurnAround();
        }
    }


    private void OnGUI()
    {
    }
     

    // Turn the alien around the x axis
    private void TurnAround()
    {
        // While tracking the player the enemy only stops at a boundary; otherwise it reverses
        // direction and keeps walking.
        if (lookAtPlayer)
        {
            NextLowerBodyState = LowerBodyStates.Idle;
        }
        else
        {
            if (FacingDirection == Direction.Left)
            {
                FacingDirection = Direction.Right;
                MovingDirection = Direction.Right;
                NextLowerBodyState = LowerBodyStates.Walk;
            }
            else if (FacingDirection == Direction.Right)
            {
                FacingDirection = Direction.Left;
                MovingDirection = Direction.Left;
                NextLowerBodyState = LowerBodyStates.Walk;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame covers 10% of the gap; for example, going from 0 to 1 gives 0.1. Above 0.2 the
        // result becomes the current value, so the parameter eases toward its target.
        lerpedAnim = Mathf.Lerp(currentAnim, nextAnim, 0.1f);
        lerpedAim = Mathf.Lerp(currentAim, nextAim, 0.1f);

        

        // An enemy with DontMove requests Idle and Rifle_Fire every frame unless its shield is up.
        if (DontMove && !ShieldActivated)
        {
            NextLowerBodyState = LowerBodyStates.Idle;
            NextUpperBodyState = UpperBodyStates.Rifle_Fire;
            animator.SetFloat("aim", 1f);
            if (PlayerInSight)
            {
                nextAim = 1f;
            }
        }

        // Check facing direction and flip player horizontally
        if (FollowPlayer)
        {
            lookAtPlayer = true;
            UpdateFacingDirection();
        }

        // To smooth out animations between values
        if (lerpedAnim > 0.2)
        {
            currentAnim = lerpedAnim;
            animator.SetFloat("anim", lerpedAnim);
        }
        else
        {
            currentAnim = nextAnim;
            animator.SetFloat("anim", currentAnim);
        }

        // To smooth out animations between values
        if (lerpedAim > 0.2)
        {
            currentAim = lerpedAim;
            animator.SetFloat("aim", lerpedAim);
        }
        else
        {
            currentAim = nextAim;
            animator.SetFloat("aim", currentAim);
        }

        // Only flags the commit; LateUpdate resets the timer and applies the requests, so the rest
        // of Update on this frame still sees the old states.
        if (Time.time > nextActionTime)
        {
            needUpdateAnimation = true;
        }

        if (ShieldActivated)
        {
            // When the shield time runs out, the hit count resets, firing waits one more second,
            // and the enemy goes back to Rifle_Fire with either Idle or Walk.
            if (Time.time > waitForAttack)
            {
                bodyHitCount = 0;
                nextFireRate = Time.time + 1;

                ShieldActivated = false;
                ShieldObj.SetActive(false);
                
                nextAnim = 0;
                nextAim = 1.0f;
                
                animator.SetFloat("aim", nextAim);

                if (DontMove)
                {
                    NextLowerBodyState = LowerBodyStates.Idle;
                }
                else
                {
                    NextLowerBodyState = LowerBodyStates.Walk;
                }

                NextUpperBodyState = UpperBodyStates.Rifle_Fire;

                CheckFacingDirection();
            }
            else
            {
                // While shielded the shield requests and targets are reasserted every frame and
                // zInput is zeroed, and the early return skips movement, seeking and shooting.
                NextLowerBodyState = LowerBodyStates.Shield_Idle;
                NextUpperBodyState = UpperBodyStates.Shield_Idle;
                nextAnim = 5.0f;
                nextAim = 2.0f;
                CheckFacingDirection();
                zInput = 0;
                return;
            }
        }

        

        // zInput follows only the committed LowerBodyState, so a Walk request starts the enemy
        // moving only after LateUpdate commits it.
        if (MovingDirection == Direction.Left && LowerBodyState == LowerBodyStates.Walk)
        {
            zInput = -0.7f;
        }

        if (MovingDirection == Direction.Right && LowerBodyState == LowerBodyStates.Walk)
        {
            zInput = 0.7f;
        }

        if (LowerBodyState != LowerBodyStates.Walk)
        {
            zInput = 0;
        }

        // Check facing directon and flip player horizontally
        CheckFacingDirection();

        // If null, player is not in simulation, or player has not been seen
        if (PlayerCenter != null)
        {
            // SeekPlayer runs first so that ShootAtPlayer uses this frame's sight result.
            SeekPlayer();
            ShootAtPlayer();
        }
    }

    // Shoot player, if the player has been seen within sight
    private void ShootAtPlayer()
    {
        if (PlayerInSight)
        { 
            // Fires at most once per second; the vocal manager limits its own lines separately.
            if (Time.time > nextFireRate)
            {
                nextFireRate = Time.time + 1;

                if (AlienVocalScript != null)
                {
                    AlienVocalScript.PlayAttackVocal(this.transform.position);
                }
               
                // The bullet spawns at BulletHole's world position with identity rotation; nothing
                // here aims it toward the player.
                Instantiate(AlienBullet, new Vector3(BulletHole.transform.position.x, BulletHole.transform.position.y, BulletHole.transform.position.z), Quaternion.identity);
                ShootingAudio.Play();
                shootAnimator.SetTrigger("AlienShoot");
            }
        }
    }


    // Check if player in within max player distance
    // Check enemy raycast toward player
    private void SeekPlayer()
    {
        // Range is measured from the enemy's pivot, not from EnemyEye: with the default 18.5, a
        // player 20 units away is out of sight and no ray is cast.
        float distance = Vector3.Distance(PlayerCenter.transform.position, this.transform.position);
        // Player in distance
        if (MAX_PLAYER_DISTANCE > distance)
        {
            PlayerInSight = CheckPlayerInSight();
        }
        else
        {
            PlayerInSight = false;
        }
    }

    // Raycast player towards player
    // Check if ray contact with player layer
    // PlayerInSight becomes true if ray contacts player layer
    private bool CheckPlayerInSight()
    {
        RaycastHit hit;
        Vector3 myTargetDir = PlayerCenter.transform.position - EnemyEye.position;

        // max length of aggro ray
        float myDist = 1000f;

        // The ray points at the player's center, reaches up to 1000 units and tests only
        // raycastLayerMask layers; its first hit must be on the Player layer, so any masked object
        // in between blocks sight.
        if (Physics.Raycast(EnemyEye.position, myTargetDir, out hit, myDist, raycastLayerMask))
        {

            if (hit.transform != null && hit.transform.gameObject != null && hit.transform.gameObject.layer == PlayerLayer)
            {
                Debug.DrawRay(EnemyEye.position, myTargetDir, Color.green);
                return true;
            }
        }

        return false;
    }



    //Check whether player needs to flips horizontally
    //First leftTrigger and rightTrigger will be updated from PlayerLookAt scrips
    //After enemy facingDiection and gameObject localScale position compared to flip horizontally
    private void CheckFacingDirection()
    {
        // Facing is first re-read from the scale; then the scale is flipped to match PlayerLookAt
        // while tracking the player, or to match FacingDirection otherwise.
        if (this.transform.localScale.z == 1)
        {
            FacingDirection = Direction.Right;
        }

        if (this.transform.localScale.z == -1)
        {
            FacingDirection = Direction.Left;
        }

        if (lookAtPlayer)
        {
            if (PlayerLookAt.facingRight && FacingDirection != Direction.Right)
            {
                flipPlayer(1.0f);
                FacingDirection = Direction.Right;
            }

            if (PlayerLookAt.facingLeft && FacingDirection != Direction.Left)
            {
                FacingDirection = Direction.Left;
                flipPlayer(-1.0f);
            }
        }
        else
        {
            if (FacingDirection == Direction.Left && this.transform.localScale.z == 1)
            {
                flipPlayer(-1.0f);
            }
            if (FacingDirection == Direction.Right && this.transform.localScale.z == -1)
            {
                flipPlayer(1.0f);
            }
        }
    }

    /// <summary>
    /// Mirrors the whole object by setting localScale.z to 1 or -1, and its child transforms are
    /// mirrored with it.
    /// </summary>
    private void flipPlayer(float dir)
    {
        Vector3 localScale = this.transform.localScale;
        localScale.z = dir;
        this.transform.localScale = localScale;
    }

    void LateUpdate()
    {
        if (needUpdateAnimation)
        {
            // Restarting the timer here means a request made after this commit waits up to
            // movingTime seconds unless a caller zeroes nextActionTime.
            nextActionTime = Time.time + movingTime;
            needUpdateAnimation = false;
            UpdateLowerBodyState();
            UpdateUpperBodyState();
        }
    }

    // Update upper body, for shield and gun fire
    private void UpdateUpperBodyState()
    {
        // Only a changed state restarts the easing: currentAim jumps to the old target and nextAim
        // takes the new state's value.
        if (NextUpperBodyState != UpperBodyState)
        {
            UpperBodyState = NextUpperBodyState;
            currentAim = nextAim;

            if (NextUpperBodyState == UpperBodyStates.Shield_Crouch_Idle)
            {
                nextAim = -2.0f;
            }

            if (NextUpperBodyState == UpperBodyStates.Shield_Idle)
            {
                nextAim = -1.0f;
            }

            if (NextUpperBodyState == UpperBodyStates.Rifle_Idle)
            {
                nextAim = 0;
            }

            if (NextUpperBodyState == UpperBodyStates.Rifle_Fire)
            {
                nextAim = 1;
               
            }

            // Shield_Idle is tested twice and this later assignment wins, leaving nextAim at 2,
            // the same value Update sets while shielded.
            if (NextUpperBodyState == UpperBodyStates.Shield_Idle)
            {
                nextAim = 2.0f;
            }
        }
    }

    // Update lower body, for movements
    private void UpdateLowerBodyState()
    {
        // Each lower state maps to one "anim" target: Idle 0, Crouch -1, Crouch_Shield -2, Walk 1,
        // Walk_Backward 2, Running 3, Running_Backward 4, Shield_Idle 5.
        if (NextLowerBodyState != LowerBodyState)
        {
            LowerBodyState = NextLowerBodyState;
            // The easing restarts from the old target, so the change is eased rather than jumping
            // from the partly eased value.
            currentAnim = nextAnim;

            if (NextLowerBodyState == LowerBodyStates.Idle)
            {
                nextAnim = 0;
            }

            if (NextLowerBodyState == LowerBodyStates.Crouch_Shield)
            {
                nextAnim = -2.0f;
            }

            if (NextLowerBodyState == LowerBodyStates.Crouch)
            {
                nextAnim = -1.0f;
            }

            if (NextLowerBodyState == LowerBodyStates.Walk)
            {
                nextAnim = 1.0f;
            }

            if (NextLowerBodyState == LowerBodyStates.Walk_Backward)
            {
                nextAnim = 2.0f;
            }

            if (NextLowerBodyState == LowerBodyStates.Running)
            {
                nextAnim = 3.0f;
            }

            if (NextLowerBodyState == LowerBodyStates.Running_Backward)
            {
                nextAnim = 4.0f;
            }

            if (NextLowerBodyState == LowerBodyStates.Shield_Idle)
            {
                nextAnim = 5.0f;
            }
        }
    }

    void FixedUpdate()
    {
        // Velocity is rebuilt every physics step: x is zeroed, y is kept so gravity still acts,
        // and z is zInput times moveSpeed, so walking at 0.7 × 2 moves 1.4 units per second.
        rb.velocity = new Vector3(0, rb.velocity.y, zInput * moveSpeed);
        isGrounded = Physics.CheckSphere(groundCheck.position, checkRadius, groundLayer);
    }
}
