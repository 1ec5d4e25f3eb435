using UnityEngine;

public class SimpleBullet : MonoBehaviour {
    

	private float magnitude = 10.0f;

	// Use this for initialization
	private Rigidbody rb;
	void Start () {
		rb = this.GetComponent<Rigidbody>();
		// VelocityChange ignores mass, so the bullet gains 50 units/s along world x once.
		rb.AddForce(new Vector3(5.0f, 0.0f, 0.0f) * magnitude, ForceMode.VelocityChange);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
