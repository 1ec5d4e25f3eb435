/*
 * Controls one flying enemy. On its first unpaused frame it claims a hover spot from UfoManager,
 * then glides toward its current target each frame. Once per second it checks the player's
 * distance along z. When the player is in range, it turns to face them, moves to a new free spot
 * every 2–4 seconds and fires alternately from two muzzles. ProjectileDetected lets other code
 * make it dodge by forcing an early move on its own cooldown. All of this stops while
 * PauseMenu.IsPaused is set.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UfoAI : MonoBehaviour
{
    public RotateToPlayer RotateToPlayerScript;
    public float offsetX = 0;
    public float offsetY = 0;
    public float offsetZ = 0;

    private GameObject PlayerCenter = null;

    /// <summary>
    /// These next-times are absolute Time.time deadlines compared against the current time.
    /// </summary>
    private float nextActionTime = 100.0f;
    private float nextPosChangeTime = 100.0f;
    private float nextDodgeTime = 100.0f;
    
    private float speed = 0.01f;

    private float rangeDistanceConst = 1f;

    private bool PlayerInSight = false;

    private float nextTimeToFire;

    private float nextPostCorrection;

    private bool isShootAtRight = false;

    private Vector3 pos;

    private Vector3 previousPos;

    private Vector3 _from;

    private Vector3 _to;

    public AudioSource MovingSource;
    public AudioSource ShootingSource;
    public AudioSource FlyingSource;

    public AudioClip MovingSound01;
    public AudioClip MovingSound02;
    public AudioClip MovingSound03;

    public Transform Fire_Hole_Right ;
    public Transform Fire_Hole_Left ;
    public GameObject UfoBulletPrefab;

    private bool inited = false;

    private void Start()
    {
        nextActionTime = Time.time;
        PlayerCenter = GameObject.FindWithTag("Player_Center");
        // The first move happens at a Time.time of 3 to 5 seconds; that moment may already have
        // passed for objects enabled later.
        nextPosChangeTime = 1f + UnityEngine.Random.Range(2.0f,4.0f);
        nextDodgeTime = 1f + UnityEngine.Random.Range(2.0f,4.0f);     
    }

    private void Update()
    {
        // Returning here also stops gliding and firing while the game is paused.
        if(PauseMenu.IsPaused)
            return;
            
        // Claiming the spot in Update, not Start, lets UfoManager's Start build its path table
        // first for objects present at load.
        if(!inited)
        {
            InitUfoPosition();
            inited = true;
        }

        if(pos != previousPos && inited)
        {
            // Lerp with a fixed factor of 0.01 per frame closes about 1% of the remaining gap
            // each frame, so the approach slows as it nears and depends on frame rate.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, pos, speed );        
        }

        if (Time.time > nextActionTime)
        {
            // Decisions run on a one-second tick, not every frame.
            nextActionTime = Time.time + 1f;

            if(GetPlayerHorizontalDistance() > 50.0f)
            {
                PlayerInSight = false;
            }

            if(GetPlayerHorizontalDistance() > 50.0f && GetPlayerHorizontalDistance() > 50.0f)
            {
                PlayerInSight = false;
            }

            // At exactly 50 units none of these branches fires, so PlayerInSight keeps its
            // previous value.
            if(GetPlayerHorizontalDistance() < 50.0f && GetPlayerHorizontalDistance() < 50.0f)
            {
                PlayerInSight = true;
            }

            if(PlayerInSight)
            {
                RotateToPlayerScript.ChangePlayerLookAtState(PlayerInSight);

                if (Time.time > nextPosChangeTime)
                {
                    nextPosChangeTime = Time.time + UnityEngine.Random.Range(2f, 4f);
                    FindAnotherPosition();
                }

       
                // Firing is checked only on this one-second tick, so a 0.8–1.3 s gap means a shot
                // every one or two ticks.
                DoAction();
            }
            else
            {
                RotateToPlayerScript.ChangePlayerLookAtState(false);
            }
        }
    }

    public void InitUfoPosition()
    {
        // The transform's instance ID is the key UfoManager uses to release this UFO's previous
        // spot.
        pos =  UfoManager.Instance.FindNearestPlace(gameObject.transform.GetInstanceID(),gameObject.transform.position); 
        
        nextPostCorrection = Time.time + 0.9f; 
    }

    private bool UfoAtPosition(Vector3 a, Vector3 b)
    { 
        Vector3 c = a - b; 
        // A per-axis box test: each coordinate difference must be strictly under 1 unit.
        return Mathf.Abs(c.x) < rangeDistanceConst && Mathf.Abs(c.y) < rangeDistanceConst && Mathf.Abs(c.z) < rangeDistanceConst;
    }

    private void DoAction()
    { 
        if (Time.time > nextTimeToFire)
        {
            nextTimeToFire = Time.time + 0.7f + UnityEngine.Random.Range(0.1f, 0.6f);
            // The flag starts false and toggles before the check, so the first shot leaves the
            // right muzzle.
            isShootAtRight = !isShootAtRight;
            ShootingSource.Play();
            if(isShootAtRight)
            {
                GameObject.Instantiate(UfoBulletPrefab,
                        new Vector3(Fire_Hole_Right.transform.position.x, Fire_Hole_Right.transform.position.y, Fire_Hole_Right.transform.position.z),
                        Quaternion.identity);
            }
            else{
                GameObject.Instantiate(UfoBulletPrefab,
                        new Vector3(Fire_Hole_Left.transform.position.x, Fire_Hole_Left.transform.position.y, Fire_Hole_Left.transform.position.z),
                        Quaternion.identity);
            }                        
        }
    }

    public float GetPlayerHorizontalDistance()
    {
        if(PlayerCenter == null)
        {
            // Without an object tagged Player_Center, both distances report 1000, which is beyond
            // the 50-unit range, so the UFO never sees the player.
            return 1000;
        }

        return Mathf.Abs( this.gameObject.transform.position.z - PlayerCenter.transform.position.z);
    }

    public float GetPlayerVerticalDistance()
    {
        if(PlayerCenter == null)
        {
            return 1000;
        }

        return Mathf.Abs( this.gameObject.transform.position.y - PlayerCenter.transform.position.y);
    }

    private void PlayPositionChangeSound()
    {
        MovingSource.Stop();
        // Random.Range with ints excludes the maximum, so this yields 1–29: 1–10 gives the first
        // clip, 11–20 the second and 21–29 the third.
        int soundIndex = UnityEngine.Random.Range(1,30);
        
        if(soundIndex > 0 && soundIndex <= 10)
        {
            MovingSource.clip = MovingSound01;
        }

        if(soundIndex > 10 && soundIndex <= 20)
        {
            MovingSource.clip = MovingSound02;
        }

        if(soundIndex > 20)
        {
            MovingSource.clip = MovingSound03;
        }

        MovingSource.pitch = UnityEngine.Random.Range(0.8f, 0.15f);
        MovingSource.Play();
    } 
    
    internal void FindAnotherPosition()
    {
        // The candidate takes the player's x, keeps its own height within ±2 and lands within ±4
        // of the player on z; the manager then snaps it to the nearest free path node.
        Vector3 posNew = new Vector3(PlayerCenter.transform.position.x, this.transform.position.y + UnityEngine.Random.Range(-2f,2f), PlayerCenter.transform.position.z + UnityEngine.Random.Range(-4f,4f));                 
        
        pos = UfoManager.Instance.FindNearestPlace(gameObject.transform.GetInstanceID(),posNew);
        PlayPositionChangeSound();
    }

    internal void ProjectileDetected()
    {
        // The dodge has its own 3–6 s cooldown and pushes the next regular move 1–3 s out, so a
        // dodge is not immediately followed by a routine move.
        if (Time.time > nextDodgeTime)
        {
            nextDodgeTime = Time.time + UnityEngine.Random.Range(3f, 6f);
            nextPosChangeTime = Time.time + UnityEngine.Random.Range(1f, 3f);
            FindAnotherPosition();
        }
    }

    private enum Action
    {
        Idle,
        FollowPlayer
    }

}
