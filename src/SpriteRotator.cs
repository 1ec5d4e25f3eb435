/*
 * Each frame turns this object to face a camera found at Start.
 */
using UnityEngine;

public class SpriteRotator : MonoBehaviour {
    
	private Transform target;

	void Start () {
		target = Camera.FindObjectOfType<Camera>().transform;
	}
	
	
	void Update () {
		
		this.transform.LookAt(target);
	}
}
