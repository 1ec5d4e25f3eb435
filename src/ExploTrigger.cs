/*
 * Spawns an explosion prefab at this invisible marker's position once another script sets
 * CreateExplosion, then removes the marker.
 */
using UnityEngine;


public class ExploTrigger : MonoBehaviour
{   
    public GameObject ExplosionPrefab;
    public bool CreateExplosion = false;

    private bool isTriggered = false;
 
    void Start() {
        this.gameObject.GetComponent<MeshRenderer>().enabled = false;
    }

    void Update()
    {
        if(CreateExplosion && !isTriggered)
        {
            GameObject.Instantiate(ExplosionPrefab,
                    new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z),
                    Quaternion.identity);
            // Destroy takes effect only at the end of the frame, so the flag is set first and
            // guards against a second spawn before then.
            isTriggered = true;

            Destroy(this.gameObject);
        }
    }
    
}
