using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tells the flying-car AI which floor the player has entered.
/// </summary>
public class PlayerFloorTrigger : MonoBehaviour
{
    public FloorType FloorType;
    public FlyingCarAI FlyingCarAIScript;

    private const int PlayerLayer = 9;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

	}

    private void OnTriggerEnter(Collider other)
    {
        if(other != null && other.gameObject != null && other.gameObject.layer == PlayerLayer)
		{
            FlyingCarAIScript.TriggerCar(FloorType);
        }
    }
}
