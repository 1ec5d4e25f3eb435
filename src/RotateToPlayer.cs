using UnityEngine;

/// <summary>
/// Turns toward the object tagged Player_Center while enabled through ChangePlayerLookAtState.
/// </summary>
public class RotateToPlayer : MonoBehaviour
{
    GameObject PlayerCenter;

    float speed = 0.001f;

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

            // The blend factor uses total game time, not frame time, so turning gets faster the
            // longer the game runs; after 1000 s it snaps fully each frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, speed * Time.time);
        }
    }
}
