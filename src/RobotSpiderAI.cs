/*
 * Walks a spider enemy along z toward the player and fires two electricity balls in opposite z
 * directions. Every three seconds, Update re-checks the player's range and either calls DoAction
 * or stops the spider. DoAction fires when its own shooting timer has passed, then sets zInput
 * toward the player. FixedUpdate applies zInput as the z velocity.
 */
using System;
using UnityEngine;

public class RobotSpiderAI : MonoBehaviour
{
    private enum Action
    {
        Idle,
        FollowPlayerLeft,
        FollowPlayerRight,
    }

    private enum MoveDirection
    {
        Idle,
        Left,
        Right
    }

    /// <summary>
    /// Next time Update re-checks range. It is reset three seconds ahead at each check, so the
    /// spider changes course at most once every three seconds.
    /// </summary>
    private float nextActionTime = 100;
    /// <summary>
    /// Earliest time of the next volley; only DoAction checks it.
    /// </summary>
    private float shootingTime = 100;
    private bool PlayerInSight = false;
    private GameObject PlayerCenter;
    private int PlayerLayer = 9;
    private Rigidbody rb;
    private float moveSpeed = 2f;
    private float zInput;
    public Animator SpiderAnimator;
    public AudioSource MovingAudioSource;
    public AudioSource ShootingAudioSource;
    public GameObject ElectricityBallPrefab;
    public Transform FireHoleLeft;
    public Transform FireHoleRight;
    private MoveDirection _currentDirection;

    // Start is called before the first frame update
    void Start()
    {
        nextActionTime = Time.time + 1;
        PlayerCenter = GameObject.FindWithTag("Player_Center");
        shootingTime = Time.time + 1;
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > nextActionTime)
        {
            // A z distance under 6 marks the player in sight, and over 20 clears it. Between 6 and
            // 20 the previous value is kept, so a player at 10 stays in sight if last seen at 4,
            // but is not seen if first met at 10.
            nextActionTime = Time.time + 3;

            if (GetPlayerHorizontalDistance() > 20f)
            {
                PlayerInSight = false;
            }

            if (GetPlayerHorizontalDistance() > 20f && GetPlayerHorizontalDistance() > 6f)
            {
                PlayerInSight = false;
            }

            if (GetPlayerHorizontalDistance() < 20f && GetPlayerHorizontalDistance() < 6f)
            {
                PlayerInSight = true;
            }

            if (PlayerInSight)
            {
                DoAction();
            }
            else
            {
                // Zero input stops horizontal motion at the next FixedUpdate.
                zInput = 0;
            }
        }
    }

    private void DoAction()
    {
        if (Time.time > shootingTime)
        {
            // Blend 0 is set for the shot, but the movement code below sets it to ±1 in the same
            // call.
            SpiderAnimator.SetFloat("Blend", 0f);
            shootingTime = Time.time + 3;
            var rightBall = Instantiate(ElectricityBallPrefab, new Vector3(FireHoleRight.transform.position.x, FireHoleRight.transform.position.y, FireHoleRight.transform.position.z), Quaternion.identity);
            var rightBallBody = rightBall.GetComponent<Rigidbody>();
            // The right ball travels +z at 10 units/s and the left ball -z at 10 units/s; both
            // take the spider's current y velocity.
            rightBallBody.velocity = new Vector3(0, rb.velocity.y, 10);
            var leftBall = Instantiate(ElectricityBallPrefab, new Vector3(FireHoleLeft.transform.position.x, FireHoleLeft.transform.position.y, FireHoleLeft.transform.position.z), Quaternion.identity);
            var leftBallBody = leftBall.GetComponent<Rigidbody>();
            leftBallBody.velocity = new Vector3(0, rb.velocity.y, -10);
            ShootingAudioSource.Play();
        } 

        // Walks at 0.7 × moveSpeed, which is 1.4 units/s, toward the player. The animator's Blend
        // is -1 while moving toward +z and 1 while moving toward -z.
        if (PlayerIsAtRightSide())
        {
            if (!MovingAudioSource.isPlaying)
            {
                MovingAudioSource.Play();
            }
            SpiderAnimator.SetFloat("Blend", -1);
            zInput = 0.7f;
        }
        else
        {
            if (!MovingAudioSource.isPlaying)
            {
                MovingAudioSource.Play();
            }
            SpiderAnimator.SetFloat("Blend", 1);
            zInput = -0.7f;
        }
    }

    private void FixedUpdate()
    {
        // velocity    
        rb.velocity = new Vector3(0, rb.velocity.y, zInput * moveSpeed);
    }

    /// <summary>
    /// Right means a greater z; an equal z counts as not right.
    /// </summary>
    public bool PlayerIsAtRightSide()
    {
        if (PlayerCenter == null)
        {
            return false;
        }

        return (PlayerCenter.transform.position.z > gameObject.transform.position.z);
    }

    public float GetPlayerHorizontalDistance()
    {
        // 1000 when no Player_Center exists, which leaves the player out of range in Update.
        if (PlayerCenter == null)
        {
            return 1000.0f;
        }
        return Mathf.Abs(gameObject.transform.position.z - PlayerCenter.transform.position.z);
    }

    public float GetPlayerVerticalDistance()
    {
        if (PlayerCenter == null)
        {
            return 1000.0f;
        }
        return Mathf.Abs(gameObject.transform.position.y - PlayerCenter.transform.position.y);
    }
}
