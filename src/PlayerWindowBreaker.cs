/*
 * On the first entry of a layer-9 object, activates five fragment objects and drops them with
 * gravity and a set downward velocity. About 0.2 s later it destroys both funnel objects and this
 * breaker; the fragments are left in place.
 */
using UnityEngine;

public class PlayerWindowBreaker : MonoBehaviour
{
    public GameObject WindowBreakerObj1;
    public GameObject WindowBreakerObj2;
    public GameObject WindowBreakerObj3;
    public GameObject WindowBreakerObj4;
    public GameObject WindowBreakerObj5;
    public GameObject Funnel_01; 
    public GameObject Funnel_02; 

    private bool isTriggered;
    private int PlayerLayer = 9;
    private float animationEnd;

    // Start is called before the first frame update
    void Start()
    {
        WindowBreakerObj1.SetActive(false);
        WindowBreakerObj2.SetActive(false);
        WindowBreakerObj3.SetActive(false);
        WindowBreakerObj4.SetActive(false);
        WindowBreakerObj5.SetActive(false);
         }

    // Update is called once per frame
    void Update()
    {
        // Destroying this GameObject ends further Update calls, so the destruction runs once.
        if(isTriggered && Time.time > animationEnd)
		{
            Destroy(Funnel_01);
            Destroy(Funnel_02);
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // isTriggered makes entries during the 0.2 s before destruction do nothing.
        if (other != null && other.gameObject != null && other.gameObject.layer == PlayerLayer && isTriggered == false)
        {
            animationEnd = Time.time + 0.2f; 
            isTriggered = true;

            ActivateObj(WindowBreakerObj1);
            ActivateObj(WindowBreakerObj2);
            ActivateObj(WindowBreakerObj3);
            ActivateObj(WindowBreakerObj4);
            ActivateObj(WindowBreakerObj5);
        }
    }

	private void ActivateObj(GameObject windowBreakerObj)
	{
        windowBreakerObj.SetActive(true);

        Rigidbody rb = windowBreakerObj.GetComponent<Rigidbody>();
        rb.useGravity = true;
        // Sets x velocity to 0 and y to -4.1 while keeping z; each fragment must carry a
        // Rigidbody.
        rb.velocity = new Vector3(0f, -4.1f, rb.velocity.z);
    }
}
