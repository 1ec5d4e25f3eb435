/*
 * Groups bones so that one angle drives them all. CalculateBones computes every bone's pose and
 * UpdateBones applies it, both in the order the bones were added.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpperBodyProfile
{
    private readonly List<BoneTransform> Bones = new List<BoneTransform>();

    public void AddBoneTransform(BoneTransform bone)
    {
        Bones.Add(bone);
    }

    public void UpdateBones()
    {
        foreach(BoneTransform bone in Bones)
        {
            bone.UpdateBone();
        }
    }

    public void CalculateBones(float angle)
	{
        foreach (BoneTransform bone in Bones)
        {
            bone.CalculateBone(angle);
        }
	}
}
