/*
 * Each frame, flips a negative Z scale to positive, leaving X and Y unchanged.
 */
using UnityEngine;

public class NegativeColliderHandler : MonoBehaviour {
    void Update() {
        if (transform.localScale.z < 0f) {
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, -transform.localScale.z);
        }
    }
}
