/*
 * Turns this object to face the player centre on each frame and records which side it faces.
 * GetAngle converts its pitch into a signed angle whose sign flips with that side.
 */
using UnityEngine;

public class PlayerLookAt : MonoBehaviour
{

    private GameObject PlayerCenter;

    [HideInInspector]
    public bool facingRight = true;
    [HideInInspector]
    public bool facingLeft;

    private float m_Angle;

    // Start is called before the first frame update
    void Start()
    {
        PlayerCenter = GameObject.FindWithTag("Player_Center");
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerCenter == null)
        {
            return;
        }

        transform.LookAt(PlayerCenter.transform.position);

        // A local yaw above 170 degrees counts as facing left; anything else, including exactly
        // 170, counts as facing right.
        if (transform.localRotation.eulerAngles.y > 170)
        {
            facingRight = false;
            facingLeft = true;
        }
        else
        {
            facingRight = true;
            facingLeft = false;
        }
    }

    /// <summary>
    /// Facing right, a pitch of 350 becomes +10 and 20 becomes -20. Facing left, 20 stays 20 and
    /// 350 becomes -10, so the sign is mirrored between the two sides. Pitches outside these bands,
    /// such as 0, are returned unchanged.
    /// </summary>
    public float GetAngle()
    {
        if (transform.localRotation.eulerAngles.y > 170)
        {
            if (transform.localRotation.eulerAngles.x > 0.01f && transform.localRotation.eulerAngles.x < 91)
            {
                return transform.localRotation.eulerAngles.x;
            }
            else if (transform.localRotation.eulerAngles.x < 360 && transform.localRotation.eulerAngles.x > 270)
            {
                return (360 - transform.localRotation.eulerAngles.x) * -1;
            }
        }
        else
        {
            if (transform.localRotation.eulerAngles.x > 270 && transform.localRotation.eulerAngles.x < 361)
            {
                return 360 - transform.localRotation.eulerAngles.x;
            }
            else if (transform.localRotation.eulerAngles.x > 0.01f && transform.localRotation.eulerAngles.x < 90.9f)
            {
                return transform.localRotation.eulerAngles.x * -1;
            }
        }

        return transform.localRotation.eulerAngles.x;
    }
}
