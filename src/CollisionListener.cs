using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises CollisionDetected for collisions with any listed tag and tracks whether such contact
/// continues.
/// </summary>
public class CollisionListener : MonoBehaviour
{
    public List<string> Tags;

    public event Notify CollisionDetected;

  
    void OnCollisionEnter(Collision collision)
    {
        foreach (var tag in Tags)
        {
            if (collision.gameObject.tag == tag)
            {
                // If a tag appears twice in the list, the event fires twice.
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
        // Recomputed on every stay callback; Unity doesn't send stay after contact ends, so the
        // flag can stay true until the next stay.
        var isCollisionStay = false;

        foreach (var contact in collisionInfo.contacts)
        {
            foreach (var tag in Tags)
            {
                if (contact.otherCollider.gameObject.tag == tag)
                {
                    isCollisionStay = true;
                }
            }
        }

        IsCollisionStay = isCollisionStay;
    }
}
