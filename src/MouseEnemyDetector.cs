/*
 * Remembers the last object whose name starts with "Ufo" that entered this trigger and returns it
 * from GetSelectedEnemy. Update clears it three seconds after that entry, and each new entry
 * restarts the window.
 */
using UnityEngine;

public class MouseEnemyDetector : MonoBehaviour {

    private Transform selectedEnemy;
    private float storeEnemyTime;

    private void Start() {

    }

    private void OnTriggerEnter(Collider other) {
        if (other != null && 
            other.gameObject != null) {
            Debug.Log("Mouse detected:" + other.gameObject.name);
            if (other.gameObject.name.StartsWith("Ufo")) {
                this.selectedEnemy = other.gameObject.transform;
                this.storeEnemyTime = Time.time + 3;
            }
        }
    }

    public void Update() {

        if (Time.time > this.storeEnemyTime) {
            this.selectedEnemy = null;
        }
    }

    public Transform GetSelectedEnemy() {
        return this.selectedEnemy;
    }
}
