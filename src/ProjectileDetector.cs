using UnityEngine;

/// <summary>
/// Tells its UFO when an object on layer 14 enters this trigger, for example to dodge.
/// </summary>
public class ProjectileDetector : MonoBehaviour
{
    private const int ProjectileLayermask = 14;
    public UfoAI UfoAIScript;

    private void OnTriggerEnter(Collider other)
    {
        if (other != null &&
            other.gameObject != null &&
            other.gameObject.layer == ProjectileLayermask)
        {
            if (UfoAIScript != null)
            {
                UfoAIScript.ProjectileDetected();
            }
        }
    }
}
