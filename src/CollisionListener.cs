/*
 * Watches this object's collisions for the listed tags: it raises CollisionDetected when such
 * contact begins and keeps a flag that GetCollisionStay reports while the contact lasts.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionListener : MonoBehaviour
{
    public List<string> Tags;

    public event Notify CollisionDetected;

  
    void OnCollisionEnter(Collision collision)
    {
        // The event fires once per matching entry, so a tag listed twice raises it twice for one
        // collision.
        foreach (var tag in Tags)
        {
            if (collision.gameObject.tag == tag)
            {
                CollisionDetected?.Invoke();
            }
        }
    }

    private bool IsCollisionStay;

    public bool GetCollisionStay()
	{
        return IsCollisionStay;
	}

    void OnCollisionStay(Collision collisionInfo)
    {
        // Recomputed on every stay callback and cleared when a contact ends.
        var isCollisionStay = false;

        foreach (var contact in collisionInfo.contacts)
        {
            foreach (var tag in Tags)
            {
                // Each contact point's other collider is checked, so any one tagged contact sets
                // the flag.
                if (contact.otherCollider.gameObject.tag == tag)
                {
                    isCollisionStay = true;
                }
            }
        }

        IsCollisionStay = isCollisionStay;
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        IsCollisionStay = false;
    }
}
