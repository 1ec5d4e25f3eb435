/*
 * Hides the target object at Start, then shows it once, on the first frame the public isActivated
 * flag is true.
 */
using UnityEngine;

public class ObjectActivator : MonoBehaviour {
    public GameObject GameObject;
    public bool isActivated;
    private bool isTriggered;

    private void Start() {
        this.GameObject.SetActive(false);
    }

    private void Update() {
        if (this.isActivated && !this.isTriggered) {
            this.isTriggered = true;
            this.GameObject.SetActive(true);
        }
    }
}
