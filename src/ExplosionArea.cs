/*
 * Pushes every Rigidbody within radius of this object outward, once, at Start, like an explosion.
 */
using UnityEngine;

public class ExplosionArea : MonoBehaviour {

    public float radius = 5.0f;
    public float power = 800.0f;

	// Use this for initialization
	void Start () {
        Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();

            if (rb != null)
            {
                // The upwards modifier of 3.0 moves the apparent blast point down, so bodies are
                // lifted as well as pushed away.
                rb.AddExplosionForce(power, explosionPos, radius, 3.0f);
            }
        }
    }
}
