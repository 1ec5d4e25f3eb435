/*
 * Moves an elevator up or down, alternating, each time a new tagged object enters its trigger. On
 * entry it records the object's instance ID, flips the direction, raises both player blockers for
 * 2 s and schedules the animator trigger for 0.5 s later. Update fires the trigger and sound only
 * if some tagged object is still inside at that point, then lowers the blockers. Exiting removes
 * the ID, so the same object can trigger again only after leaving.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElevatorScript : MonoBehaviour
{
    private enum AnimationType
    {
        Idle,
        MoveUp,
        MoveDown
    }

    public Animator Animator;
    public List<string> Tags;

    AnimationType animationType = AnimationType.Idle;
    /// <summary>
    /// Time when the blockers drop, 2 s after the latest entry.
    /// </summary>
    float nextAnimationTime = 6f;

    /// <summary>
    /// Time when the pending move may fire, 0.5 s after the latest entry.
    /// </summary>
    float nextTriggerTime = 6f;

    GUIStyle headStyle = new GUIStyle();

    private bool IsMovingUp = false;

    /// <summary>
    /// Keys are the instance IDs of tagged objects now inside; a non-empty set lets a pending move
    /// fire.
    /// </summary>
    Dictionary<int, byte> _triggers = new Dictionary<int, byte>();

    public GameObject PlayerBlockerUp;
    public GameObject PlayerBlockerDown;

    public AudioSource ElevatorSfx;

    private bool triggered;
    // Start is called before the first frame update
    void Start()
    {
        Animator = GetComponent<Animator>();

        headStyle.fontSize = 30;

        PlayerBlockerUp.SetActive(false);
        PlayerBlockerDown.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(_triggers.Count > 0)
        {
            if(animationType != AnimationType.Idle)
            {
                if(Time.time > nextTriggerTime)
                {
                    if(animationType == AnimationType.MoveUp)
                    {
                        // Returning to Idle right after firing limits each entry to a single
                        // animator trigger.
                        animationType = AnimationType.Idle;
                        Animator.SetTrigger("MoveUp");
                        ElevatorSfx.Play();
                    }

                    if (animationType == AnimationType.MoveDown)
                    {
                        animationType = AnimationType.Idle;
                        Animator.SetTrigger("MoveDown");
                        ElevatorSfx.Play();
                    }
                }
            }
        }

        if(triggered)
		{
            if(Time.time > nextAnimationTime)
			{
                triggered = false;
                PlayerBlockerUp.SetActive(false);
                PlayerBlockerDown.SetActive(false);
            }
		}
    }

    void OnGUI()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        foreach(var tag in Tags)
        {
            if (other.gameObject.tag == tag)
            {
                var key = other.gameObject.GetInstanceID();

                // An object already inside is ignored, so repeated enter events or a tag listed
                // twice do not flip the direction again.
                if (!_triggers.ContainsKey(key))
                {
                    _triggers.Add(key, 0);
                    nextTriggerTime = Time.time + 0.5f;

                    nextAnimationTime = Time.time + 2f;
                    PlayerBlockerUp.SetActive(true);
                    PlayerBlockerDown.SetActive(true);

                    // The first entry moves up, the second down, and so on.
                    IsMovingUp = !IsMovingUp;

                    triggered = true;

                    if(IsMovingUp)
					{
                        animationType = AnimationType.MoveUp;
                    }
                    else
					{
                        animationType = AnimationType.MoveDown;
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        foreach (var tag in Tags)
        {
            if (other.gameObject.tag == tag)
            {
                var key = other.gameObject.GetInstanceID();
                _triggers.Remove(key);
            }
        }
    }
}
