using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tells the flying-car AI which floor the player has entered.
/// </summary>
public class PlayerFloorTrigger : MonoBehaviour
{
    public FloorType FloorType;
    public FlyingCarAI FlyingCarAIScript;

    /// <summary>
    /// Despite its name, this is a layer index compared directly with GameObject.layer, not a bit
    /// mask.
    /// </summary>
    private const int PlayerLayerMask = 9;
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
        if(other != null && other.gameObject != null && other.gameObject.layer == PlayerLayerMask)
		{
            FlyingCarAIScript.TriggerCar(FloorType);
        }
    }
}
