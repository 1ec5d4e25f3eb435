/*
 * Turns this object into a one-shot checkpoint. The first player-layer trigger or collision hands
 * its position to the PauseMenu singleton and destroys the marker.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour
{
    /// <summary>
    /// Layer index 9 is compared with the touching object's layer to recognise the player.
    /// </summary>
    private int PlayerLayer = 9;
    void OnTriggerEnter(Collider other)
    {
        if (other != null && other.gameObject != null && other.gameObject.layer == PlayerLayer)
        {
            PauseMenu.Instance.AddCheckpoint(this.gameObject.transform);
            // Destroying the marker lets the checkpoint register only once.
            Destroy(this.gameObject);
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (other != null && other.gameObject != null && other.gameObject.layer == PlayerLayer)
        {
            PauseMenu.Instance.AddCheckpoint(this.gameObject.transform);
            Destroy(this.gameObject);
        }
    }
}
