/*
 * Aims a projectile once at a point half a unit above the object tagged Player_Center, then
 * launches it along that heading at Speed.
 */
using UnityEngine;

public class BulletPlayerLookAt : MonoBehaviour {

	private Transform playersTransform;
	bool init;
	public float Speed = 10f;

	void Start () {
		var pg = GameObject.FindWithTag("Player_Center");
		if(pg != null)
        {
			playersTransform = pg.transform;
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		// The target is looked up only in Start, so if no tagged object existed then, this never
		// runs.
		if(playersTransform != null && !init)
        {
			var pos = new Vector3(playersTransform.position.x,
				playersTransform.position.y + .5f,
				playersTransform.position.z);

			transform.LookAt(pos);
			init = true;
			GetComponent<Rigidbody>().velocity = transform.forward * Speed;
        }
	}
}
