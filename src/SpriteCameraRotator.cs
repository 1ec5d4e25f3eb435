/*
 * Each frame turns this object to face the first camera found at Start.
 */
using UnityEngine;

public class SpriteCameraRotator : MonoBehaviour {
    
	private Transform target;

	void Start () {
		Camera[] cameras = Camera.FindObjectsOfType<Camera>();
		target = cameras[0].transform;
	}
	
	
	void Update () {
		
		this.transform.LookAt(target);
	}
}
