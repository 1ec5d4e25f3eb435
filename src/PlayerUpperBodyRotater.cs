using UnityEngine;

/// <summary>
/// Poses the player's upper-body bones toward the cursor with the current weapon's profile;
/// switching IsActive off hands them back to the animator, as during a weapon swap.
/// </summary>
public class PlayerUpperBodyRotater : MonoBehaviour
{
    public Transform[] Bones;

    /// <summary>
    /// One pose per bone for each weapon 1-5 in turn: the pose of bone i for weapon w is at
    /// (w - 1) * Bones.Length + i.
    /// </summary>
    public Vector3[] Up_90;
    public Vector3[] Front_0;
    public Vector3[] Down_90;

    public bool IsActive = true;

    /// <summary>
    /// Indexed by weapon index 1-5; slot 0 is unused.
    /// </summary>
    private UpperBodyProfile[] Profiles = new UpperBodyProfile[6];
    private UpperBodyProfile CurrentProfile;
    private Transform mouseTransform;

    void Start()
    {
        var mouseObj = GameObject.FindWithTag("Mouse_Center");
        if (mouseObj != null)
        {
            mouseTransform = mouseObj.transform;
        }

        for (int weaponIndex = 1; weaponIndex <= 5; weaponIndex++)
        {
            Profiles[weaponIndex] = new UpperBodyProfile();
            for (int i = 0; i < Bones.Length; i++)
            {
                int pose = (weaponIndex - 1) * Bones.Length + i;
                Profiles[weaponIndex].AddBoneTransform(new BoneTransform(Bones[i].name, Bones[i], Up_90[pose], Front_0[pose], Down_90[pose]));
            }
        }

        CurrentProfile = Profiles[1];
    }

    public void SetWeaponIndex(int weaponIndex)
    {
        CurrentProfile = Profiles[weaponIndex];
    }

    /// <summary>
    /// Degrees from this upper body to the cursor, up positive: 90 straight above, -90 straight
    /// below.
    /// </summary>
    private float GetAngle()
    {
        Vector3 direction = mouseTransform.position - transform.position;
        float horizontal = new Vector3(direction.x, 0, direction.z).magnitude;
        return Mathf.Rad2Deg * Mathf.Atan2(direction.y, horizontal);
    }

    void Update()
    {
        if (!IsActive || mouseTransform == null)
        {
            return;
        }

        // Computed in Update and written in LateUpdate, after the Animator.
        CurrentProfile.CalculateBones(GetAngle());
    }

    void LateUpdate()
    {
        if (!IsActive)
        {
            return;
        }

        CurrentProfile.UpdateBones();
    }
}
