using UnityEngine;

/// <summary>
/// Turns toward the object tagged Player_Center while enabled through ChangePlayerLookAtState.
/// </summary>
public class RotateToPlayer : MonoBehaviour
{
    GameObject PlayerCenter;

    float speed = 2f;

    bool _lookAtPlayer = false;

    // Start is called before the first frame update
    void Start()
    {
        PlayerCenter = GameObject.FindWithTag("Player_Center");
    }

    public void ChangePlayerLookAtState(bool isLookAtPlayer)
    {
        _lookAtPlayer = isLookAtPlayer;
    }

    // Update is called once per frame
    void Update()
    {
        if(_lookAtPlayer == false)
		{
            return;
		}

        if (PlayerCenter != null)
        {
            Quaternion targetRotation = Quaternion.LookRotation((PlayerCenter.transform.position - transform.position).normalized);

            // The blend factor uses frame time, so turning closes the gap at the same pace whatever
            // the frame rate or the time played.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, speed * Time.deltaTime);
        }
    }
}
