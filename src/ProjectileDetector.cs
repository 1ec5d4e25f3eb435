/*
 * Forwards each trigger entry by an object on layer 14 to the linked UfoAI's ProjectileDetected.
 * Other layers are ignored, and nothing happens when no UfoAI is linked.
 */
using UnityEngine;

public class ProjectileDetector : MonoBehaviour
{
    private const int ProjectileLayer = 14;
    public UfoAI UfoAIScript;

    private void OnTriggerEnter(Collider other)
    {
        if (other != null &&
            other.gameObject != null &&
            other.gameObject.layer == ProjectileLayer)
        {
            if (UfoAIScript != null)
            {
                UfoAIScript.ProjectileDetected();
            }
        }
    }
}
