/*
 * When this object touches an object named exactly Glass, it spawns an ExploCube copy here and
 * fires it toward that object.
 */
using UnityEngine;

public class ExploSphereColl : MonoBehaviour {

    public GameObject ExploCube;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Glass")
        {
           var cube = Instantiate(ExploCube, gameObject.transform.position, gameObject.transform.rotation);
            // Normalizing keeps only the direction, so the launch speed is 30 however far away the
            // glass is.
            cube.GetComponent<Rigidbody>().velocity = (other.gameObject.transform.position - gameObject.transform.position).normalized * 30f;
        }
    }
}
