/*
 * On its first Update, gives the Rigidbody one random velocity change, mostly along +x, scaled by
 * a magnitude between 6 and 13.
 */
using UnityEngine;

public class ShellForceScript : MonoBehaviour {
    

	private float magnitude = 6.0f;
	private bool init = false;

	void Start () {
	}

	private void Update()
	{
		if(!init)
		{
			Rigidbody rigidbody = GetComponent<Rigidbody>();
			magnitude = magnitude + Random.Range(0.0f, 7.0f);
			rigidbody.AddForce(new Vector3(5.0f + Random.Range(0.0f,7.0f), -1.0f + Random.Range(0.0f, 1.0f), -1.0f + Random.Range(0.0f, 1.0f)) * magnitude, ForceMode.VelocityChange);
			init = true;
		}
	}
}
