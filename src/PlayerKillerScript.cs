/*
 * When a layer-9 object touches this one, by trigger or by collision, waits one second, then
 * disables the virtual camera and calls PauseMenu's DeadAction.
 */
using UnityEngine;

public class PlayerKillerScript : MonoBehaviour {
    int PlayerLayer = 9;
    public GameObject VirtualCamera;
    private bool isTriggered;
    private float triggerTime;

    private void OnTriggerEnter(Collider other) {
        if (other != null &&
            other.gameObject != null &&
            other.gameObject.layer == this.PlayerLayer) {
            // Each new contact pushes the deadline to one second after it. Update clears
            // isTriggered after firing, so later contacts can fire it again.
            this.triggerTime = Time.time + 1;
            this.isTriggered = true;
        }
    }

    private void OnCollisionEnter(Collision other) {
        if (other != null &&
            other.gameObject != null &&
            other.gameObject.layer == this.PlayerLayer) {
            this.triggerTime = Time.time + 1;
            this.isTriggered = true;
        }
    }

    public void Update() {
        if (this.isTriggered && Time.time > this.triggerTime) {
            this.isTriggered = false;
            VirtualCamera.SetActive(false);
            PauseMenu.Instance.DeadAction();
        }
    }
}
