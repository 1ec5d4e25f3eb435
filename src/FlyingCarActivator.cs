/*
 * Fires once when an object named "FlyingCar_Obj" enters this trigger. It toggles the configured
 * objects, spawns a prefab at this object's position, and spawns car pieces plus an explosion at
 * the car's pose. It then fires the animator's "Explode" trigger, enables the virtual camera, and
 * destroys the car (if DestroyOther is set) and then this object. Any unassigned inspector
 * reference is simply skipped.
 */
using UnityEngine;

public class FlyingCarActivator : MonoBehaviour {
    public GameObject ActivateObj;
    public GameObject DeactivateObj;
    public GameObject CreateObj;
    public Animator ExplosionAnimator;
    public bool DestroyOther = true;
    public GameObject VirtualCam;
    public GameObject CarPiecesPrefab;
    public GameObject ExplosionPrefab;
    private bool isTriggered;

    private void OnTriggerEnter(Collider other) {
        if (other != null &&
            other.gameObject != null &&
            other.gameObject.name == "FlyingCar_Obj" &&
            !this.isTriggered) {

            if (ActivateObj != null) {
                ActivateObj.SetActive(true);
            }

            if (DeactivateObj != null) {
                DeactivateObj.SetActive(false);
            }

            if (CreateObj != null) {
                Instantiate(CreateObj, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
            }

            // The explosion spawns only when the pieces do, because it is nested in this check;
            // the pieces copy the car's position and local rotation.
            if (CarPiecesPrefab != null) {
                var pieces = Instantiate(CarPiecesPrefab, new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z), Quaternion.identity);
                pieces.transform.localEulerAngles = new Vector3(other.transform.localEulerAngles.x, other.transform.localEulerAngles.y, other.transform.localEulerAngles.z);
                if (ExplosionPrefab != null) {
                    Instantiate(ExplosionPrefab, new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z), Quaternion.identity);
                }
            }

            if (ExplosionAnimator != null) {
                ExplosionAnimator.SetTrigger("Explode");
            }

            if (VirtualCam != null) {
                VirtualCam.SetActive(true);
            }

            // This is set before the Destroy calls, which take effect at frame end, so a second
            // contact in the same frame is ignored.
            this.isTriggered = true;

            if (this.DestroyOther) {
                Destroy(other.gameObject);
            }

            Destroy(gameObject);
        }
    }
}
