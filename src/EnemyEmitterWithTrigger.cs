/*
 * Keeps a group of enemies hidden until the player touches this invisible volume. Touching it
 * activates every enemy that still exists and destroys the volume, so the spawn happens once.
 */
using System.Collections.Generic;
using UnityEngine;


public class EnemyEmitterWithTrigger : MonoBehaviour
{   
    public List<GameObject> Enemies = new List<GameObject>();

    public bool TriggerOnStart = false;

    private int PlayerLayer = 9;
 
    void Start() {

        // With TriggerOnStart the emitter removes itself at once and leaves the enemies in their
        // scene state, active or not.
        if(!TriggerOnStart)
        {
            this.gameObject.GetComponent<MeshRenderer>().enabled = false;
    
            foreach(GameObject enemy in Enemies)
            {                                    
                enemy.SetActive(false);                                
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// A destroyed Unity object can still be a non-null C# reference. ReferenceEquals catches true
    /// null, and the overloaded UnityEngine.Object equality catches destroyed objects.
    /// </summary>
    public static bool IsNullOrDestroyed(object obj)
    {
        if (object.ReferenceEquals(obj, null)) return true;
        if (obj is UnityEngine.Object) return (obj as UnityEngine.Object) == null;
        return false;
    }
    
    private void OnTriggerEnter(Collider other)
    { 
        if (other != null && other.gameObject != null && other.gameObject.layer == PlayerLayer)
        {            
            foreach(GameObject enemy in Enemies)
            {           
                // Skips enemies removed from the scene since Start, so their list entries are not
                // touched.
                if(!IsNullOrDestroyed(enemy))
                {
                    enemy.SetActive(true);
                }
            }

            Destroy(this.gameObject);
        }
    }
}
