/*
 * At Start, if a Rigidbody is present, makes it non-kinematic, turns the object to a random yaw
 * and gives it one push forward and upward.
 */
using UnityEngine;

public class RandomForce : MonoBehaviour {
    private void Start() {
        Rigidbody rb = GetComponent<Rigidbody>();

        if (rb != null) {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(0, 360), transform.eulerAngles.z);
            float forwardForce = 15f;
            rb.isKinematic = false;
            Vector3 direction = transform.forward;
            direction = new Vector3(direction.x, 1, direction.z);
            rb.AddForce(direction * forwardForce);
        }
    }
}
