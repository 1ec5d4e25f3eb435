/*
 * Destroys this bullet when its trigger touches any collider on a CollisonMask layer, and first
 * deals 5 damage through PlayerHealth if that collider is on the Player layer.
 */
using UnityEngine;

public class AlienBulletCollison : MonoBehaviour
{
    public LayerMask CollisonMask;
    private int PlayerLayer;

    void Start()
    {
        PlayerLayer = LayerMask.NameToLayer("Player");
    }

    private void OnTriggerEnter(Collider other)
    {
        // The mask test shifts 1 by the hit layer's index, so for layer 8 it checks bit 256;
        // colliders on other layers leave the bullet alive.
        if (other != null && other.gameObject != null && (CollisonMask & (1 << other.gameObject.layer)) != 0)
        {
            if (other.gameObject.layer == PlayerLayer)
            {
                PlayerHealth playerHealth = other.gameObject.GetComponent<PlayerHealth>();
                if (playerHealth != null)
                {
                    playerHealth.DamagePlayer(5);
                }
            }

            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
