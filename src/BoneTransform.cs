/*
 * Turns a single angle in degrees into a bone's local Euler rotation by linear interpolation
 * between three poses: front at 0, up at 90 and down at -90. The constructor precomputes a
 * per-degree step for each half. CalculateBone stores the blended result and UpdateBone applies
 * it, so the bone only changes when UpdateBone runs after a calculation.
 */
using UnityEngine;

public class BoneTransform
{
    public readonly string BoneName;
    public readonly Transform Bone;
    public readonly Vector3 Up_90;
    private readonly Vector3 Distance_Up_Front;
    private readonly Vector3 Up_Front_Angle_Unit;
    public readonly Vector3 Front_0;
    public readonly Vector3 Down_90;
    private readonly Vector3 Distance_Down_Front;
    private readonly Vector3 Down_Front_Angle_Unit;
    
    private float x;
    private float y;
    private float z;

    private Vector3 _calculated = Vector3.zero;

    public BoneTransform(string boneName, Transform bone, Vector3 up_90, Vector3 front_0, Vector3 down_90)
    {
        BoneName = boneName;
        Bone = bone;
        Up_90 = up_90;
        Front_0 = front_0;
        Down_90 = down_90;

		#region Calculate_Up


        Distance_Up_Front = new Vector3(Up_90.x - Front_0.x,  Up_90.y - Front_0.y,  Up_90.z - Front_0.z);
        // Per-degree step from the front pose toward the up pose, e.g. front x 0 and up x 45 give
        // 0.5 per degree.
        Up_Front_Angle_Unit = new Vector3(Distance_Up_Front.x / 90, Distance_Up_Front.y / 90, Distance_Up_Front.z / 90);

		#endregion

		#region Calculate_Down

		// The order is front minus down, so a negative angle walks toward down: front x 0 and down
		// x -30 give a step of 0.333, and angle -90 yields x = -30.
		Distance_Down_Front = new Vector3(Front_0.x - down_90.x, Front_0.y - down_90.y, Front_0.z - down_90.z);
        Down_Front_Angle_Unit = new Vector3(Distance_Down_Front.x / 90, Distance_Down_Front.y / 90, Distance_Down_Front.z / 90);
        #endregion
    }

    public void CalculateBone(float angle)
	{
        // The 90.1 bound lets exactly 90 through. An angle of exactly 0, or beyond about ±90,
        // matches neither branch and keeps the previous result, which is zero before any match.
        if(angle > 0 && angle < 90.1f)
		{
			x = Up_Front_Angle_Unit.x * angle;
			y = Up_Front_Angle_Unit.y * angle;
			z = Up_Front_Angle_Unit.z * angle;
            _calculated = new Vector3(Front_0.x + x, Front_0.y + y, Front_0.z + z);
		}

		if (angle < 0 && angle > -90.1f)
		{
			x = Down_Front_Angle_Unit.x * angle;
			y = Down_Front_Angle_Unit.y * angle;
			z = Down_Front_Angle_Unit.z * angle;
			_calculated = new Vector3(Front_0.x + x, Front_0.y + y, Front_0.z + z);
		}
	}

    public void UpdateBone()
	{
        Bone.localEulerAngles = new Vector3(_calculated.x, _calculated.y, _calculated.z);
	}
}
