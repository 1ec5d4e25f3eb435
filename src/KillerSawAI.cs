/*
 * Moves a saw enemy back and forth along z toward the player and damages the player on contact.
 * Update runs DoAction on a timer. DoAction picks a direction from the player's z offset and plays
 * a turn animation before committing to full speed. FixedUpdate turns zInput into the rigidbody's
 * z velocity. The distance getters return 1000 when no Player_Center object was found.
 */
using System;
using UnityEngine;

public class KillerSawAI : MonoBehaviour
{
    private enum Action
    {
        Idle,
        FollowPlayerLeft,
        FollowPlayerRight,
        TurnToRight,
        TurnToLeft
    }

    private enum MoveDirection
    {
        Idle,
        TurnLeft,
        Left,
        TurnRight,
        Right
    }

    /// <summary>
    /// Time of the next DoAction; Start sets it one second ahead.
    /// </summary>
    private float nextActionTime = 100;
    /// <summary>
    /// Nothing in this class changes this flag, so Update calls DoAction whenever the timer has
    /// passed.
    /// </summary>
    private bool PlayerInSight = true;
    private GameObject PlayerCenter;
    /// <summary>
    /// Layer that OnTriggerEnter treats as the player.
    /// </summary>
    private int PlayerLayer = 9;
    /// <summary>
    /// Signed z input; FixedUpdate sets z velocity to zInput × moveSpeed. An input of -3 gives 6
    /// units/s toward -z, and an input of 1 gives 2 units/s toward +z.
    /// </summary>
    private float zInput;
    private float moveSpeed = 2f;
    private MoveDirection _currentDirection;
    public Animator KillerModelAnimator;
    private Rigidbody rigidbody;

    // Start is called before the first frame update
    void Start()
    {
        nextActionTime = Time.time + 1;
        PlayerCenter = GameObject.FindWithTag("Player_Center");
        rigidbody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (PauseMenu.IsPaused)
        {
            return;
        }

        if (Time.time > nextActionTime)
        {
            if (PlayerInSight)
            {
                DoAction();
            }
            else
            {
                nextActionTime = Time.time + 1.5f;
            }
        }
    }

    private void FixedUpdate()
    {
        // x is zeroed and y kept, so gravity still acts while horizontal movement is confined to
        // z.
        rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, zInput * moveSpeed);
    }

    /// <summary>
    /// Example: with the player at lower z, the first call triggers TurnLeft and moves at zInput 1
    /// for three seconds. The next call switches to Left and waits half a second. The call after
    /// that sets zInput -3. While the direction stays unchanged the timer is not reset, so DoAction
    /// then runs on every frame.
    /// </summary>
    private void DoAction()
    {
        if (_currentDirection == MoveDirection.TurnLeft)
        {
            _currentDirection = MoveDirection.Left;
            nextActionTime = Time.time + 0.5f;
        }
        else if (_currentDirection == MoveDirection.TurnRight)
        {
            _currentDirection = MoveDirection.Right;
            nextActionTime = Time.time + 0.5f;
        }
        else
        {
            var nextDirection = GetNextDirection();
            if (nextDirection != _currentDirection)
            {
                _currentDirection = nextDirection;
                if (_currentDirection == MoveDirection.Left)
                {
                    KillerModelAnimator.SetTrigger("TurnLeft");
                    _currentDirection = MoveDirection.TurnLeft;
                }

                if (_currentDirection == MoveDirection.Right)
                {
                    KillerModelAnimator.SetTrigger("TurnRight");
                    _currentDirection = MoveDirection.TurnRight;
                }

                zInput = 1f;
                nextActionTime = Time.time + 3;
            }
            else
            {
                if (_currentDirection == MoveDirection.Left)
                {
                    zInput = -3f;
                }

                if (_currentDirection == MoveDirection.Right)
                {
                    zInput = 3f;
                }
            }
        }
    }

    private MoveDirection GetNextDirection()
    {
        // A saw at a higher z than the player moves Left (toward -z); an equal z counts as Right.
        var offset = gameObject.transform.position.z - PlayerCenter.transform.position.z;
        if (offset > 0)
        {
            return MoveDirection.Left;
        }
        else
        {
            return MoveDirection.Right;
        }
    }

    public float GetPlayerHorizontalDistance()
    {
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

    private void OnTriggerEnter(Collider other)
    {
        // Deals 25 damage each time an object on the player layer enters the trigger, provided
        // that object itself carries PlayerHealth.
        if (other != null &&
            other.gameObject != null &&
            other.gameObject.layer == PlayerLayer)
        {
            var playerHealthScript = other.gameObject.GetComponent<PlayerHealth>();
            if (playerHealthScript != null)
            {
                playerHealthScript.DamagePlayer(25);
            }
        }
    }
}
