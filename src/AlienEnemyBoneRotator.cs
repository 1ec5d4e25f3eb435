/*
 * Poses the enemy's upper-body bones from the angle that PlayerLookAt reports, using an
 * UpperBodyProfile built in Start. Each BoneTransform added there pairs a labelled bone with three
 * literal Vector3 values. Every frame, Update passes the current angle to CalculateBones and
 * LateUpdate calls UpdateBones, so the computed result is written after Unity's animation update
 * for that frame. Setting IsActive to false stops both steps and leaves the bones to the Animator.
 */
using UnityEngine;

public class AlienEnemyBoneRotator : MonoBehaviour
{
    public PlayerLookAt PlayerLookAt;

    public Transform RightArm;
    public Transform RightForeArm;
    public Transform RightHand;
    public Transform LeftArm;
    public Transform LeftForeArm;
    public Transform LeftHand;
    public Transform Neck;
    public Transform Head;
    public Transform Spine;
    public Transform Spine1;
    public Transform Spine2;

    /// <summary>
    /// Null until Start runs; Unity calls Start before the first Update and LateUpdate, so the
    /// per-frame calls can rely on it.
    /// </summary>
    private UpperBodyProfile LaserProfile;
    /// <summary>
    /// AlienEnemyAI.Trigger clears this when it raises the shield, and while it is false both
    /// per-frame methods return at once.
    /// </summary>
    public bool IsActive = true;

    private GUIStyle headStyle = new GUIStyle();

    void Start()
    {
        headStyle.fontSize = 30; 

        LaserProfile = new UpperBodyProfile();

        // The vectors are literal values; some components are negative or above 360, so they are
        // not kept to a single angle range.
        BoneTransform bt = new BoneTransform("Right_Arm", RightArm, new Vector3(26.73847f, 13.78367f, 82.38182f), new Vector3(28.44847f, 13.78367f, 84.36174f), new Vector3(30.60848f, 35.74371f, 69.87233f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Right_Fore_Arm", RightForeArm, new Vector3(29.76987f, 10.31768f, 99.73832f), new Vector3(29.76987f, 10.31768f, 99.73832f), new Vector3(28.50987f, 10.94768f, 90.19871f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Right_Hand", RightHand, new Vector3(332.1587f, 347.0913f, 354.0177f), new Vector3(332.1587f, 347.0913f, 354.0177f), new Vector3(332.1587f, 347.0913f, 354.0177f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Left_Arm", LeftArm, new Vector3(55.66068f, 36.25846f, 316.2536f), new Vector3(34.87065f, 23.56844f, 317.2436f), new Vector3(49.63067f, -14.32161f, 299.6043f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Left_Fore_Arm", LeftForeArm, new Vector3(46.58339f, 37.6515f, 301.8821f), new Vector3(52.7934f, 62.49155f, 314.6616f), new Vector3(34.97337f, 62.49155f, 321.4113f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Left_Hand", LeftHand, new Vector3(319.0066f, 50.71877f, 364.4852f), new Vector3(327.1063f, 46.30876f, 356.8355f), new Vector3(338.4458f, 50.08876f, 380.5046f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Neck", Neck, new Vector3(-35.61116f, 325.3892f, 377.905f), new Vector3(5.968894f, 352.4781f, 358.3758f), new Vector3(0.208892f, 358.1479f, 351.8961f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Head", Head, new Vector3(0.419389f, 352.4811f, 359.6098f), new Vector3(0.419389f, 352.4811f, 359.6098f), new Vector3(0.419389f, 327.1021f, 361.5898f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Spine", Spine, new Vector3(12.95934f, 41.55552f, 344.2078f), new Vector3(2.339323f, 0.06545858f, 359.9572f), new Vector3(90.17836f, 0.7854588f, 367.8768f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Spine1", Spine1, new Vector3(-0.1461136f, -8.136385f, 11.38991f), new Vector3(16.41391f, 0.05362058f, 0.7698943f), new Vector3(-21.20614f, 0.05362058f, -6.790109f));
        LaserProfile.AddBoneTransform(bt);

        bt = new BoneTransform("Spine2", Spine2, new Vector3(-43.34615f, -21.29396f, -29.10783f), new Vector3(16.41393f, 0.1260625f, 0.7722151f), new Vector3(33.42396f, 32.61611f, -2.827785f));
        LaserProfile.AddBoneTransform(bt);
    }

    private void OnGUI()
    {
    }

    void Update()
    {
        if (!IsActive)
        {
            return;
        }

        // The angle is read again every frame, so PlayerLookAt must be assigned before the first
        // Update.
        LaserProfile.CalculateBones(this.PlayerLookAt.GetAngle());
    }

    void LateUpdate()
    {
        if (!IsActive)
        {
            return;
        }

        // Runs after the angle-based calculation in Update, so it always works with this frame's
        // angle.
        LaserProfile.UpdateBones();
    }
}
