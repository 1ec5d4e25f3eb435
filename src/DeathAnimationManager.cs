/*
 * Turns a live body into its death visuals in one of two ways. ExplodeBody scatters separate part
 * prefabs and blood effects around the body's position. TriggerDeath spawns one dead-body prefab
 * and hands it the bone table that Start builds. Both methods share the Inited flag, so only the
 * first of the two calls has any effect, and each destroys this game object when it finishes.
 * Start must have filled the bone table before TriggerDeath runs, or the dead body receives an
 * empty dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathAnimationManager : MonoBehaviour
{
    /// <summary>
    /// Maps each bone's name to its Transform. Start fills it once, and TriggerDeath hands this
    /// same dictionary object to the dead body's UpdateBones.
    /// </summary>
    private Dictionary<string, Transform> _bones = new Dictionary<string, Transform>();
    /// <summary>
    /// Bone transforms assigned in the editor. Each one is keyed in _bones under the same text as
    /// its field name, including LefLeg.
    /// </summary>
    public Transform Hips;
    public Transform RightUpLeg;
    public Transform RightLeg;
    public Transform RightFoot;
    public Transform RightShoulder;
    public Transform RightArm;
    public Transform RightForeArm;
    public Transform RightHand;
    public Transform LeftUpLeg;
    public Transform LefLeg;
    public Transform LeftFoot;
    public Transform LeftShoulder;
    public Transform LeftArm;
    public Transform LeftForeArm;
    public Transform LeftHand;
    public Transform Neck;
    public Transform Head;
    public Transform Spine;
    public Transform Spine1;
    public Transform Spine2;

    /// <summary>
    /// TriggerDeath calls UpdateBones on this prefab's AlienDeadBodyManager without a null check,
    /// so the prefab must carry that component.
    /// </summary>
    public GameObject AlienDeadBodyPrefab;

    /// <summary>
    /// Part prefabs that ExplodeBody spawns, each at its own fixed offset from this object's
    /// position.
    /// </summary>
    public GameObject AlienHeadPrefab;
    public GameObject AlienArmLeftPrefab;
    public GameObject AlienArmRightPrefab;
    public GameObject AlienLegLeftPrefab;
    public GameObject AlienLegRightPrefab;
    public GameObject AlienMainBodyPrefab;
    public GameObject AlienSimpleBody1Prefab;
    public GameObject AlienSimpleBody2Prefab;
    public GameObject AlienSimpleBody3Prefab;
    public GameObject AlienSimpleBody4Prefab;
    public GameObject AlienSimpleBody5Prefab;

    public GameObject BloodEffectPrefab;
    public GameObject SplashSfxPrefab;
    bool Inited = false;

    void Start()
    {
        // Dictionary.Add throws on a repeated key, so this table can be built only once per
        // component, which Unity's single Start call per instance gives. A bone field left
        // unassigned is still added, with a null value.
        _bones.Add("Hips", Hips);
        _bones.Add("RightUpLeg", RightUpLeg);
        _bones.Add("RightLeg", RightLeg);
        _bones.Add("RightFoot", RightFoot);
        _bones.Add("RightShoulder", RightShoulder);
        _bones.Add("RightArm", RightArm);
        _bones.Add("RightForeArm", RightForeArm);
        _bones.Add("RightHand", RightHand);

        _bones.Add("LeftUpLeg", LeftUpLeg);
        _bones.Add("LefLeg", LefLeg);
        _bones.Add("LeftFoot", LeftFoot);
        _bones.Add("LeftShoulder", LeftShoulder);
        _bones.Add("LeftArm", LeftArm);
        _bones.Add("LeftForeArm", LeftForeArm);
        _bones.Add("LeftHand", LeftHand);

        _bones.Add("Neck", Neck);
        _bones.Add("Head", Head);
        _bones.Add("Spine", Spine);
        _bones.Add("Spine1", Spine1);
        _bones.Add("Spine2", Spine2);
    }

    public void ExplodeBody()
    {
        // Setting Inited here makes a later TriggerDeath or ExplodeBody return early, so a body
        // bursts apart once and never also spawns a ragdoll.
        if (Inited)
        {
            return;
        }

        Inited = true;

        // Offsets are added to the pivot in world units, with no rotation or scale applied. For
        // example, the head lands 0.754 above the pivot, and the left arm at x minus 0.422.
        CreateBodyPart(AlienHeadPrefab, 0f, 0.754f, 0.015f);
        CreateBodyPart(AlienArmLeftPrefab, -0.422f, 0.577f, 0.015f);
        CreateBodyPart(AlienArmRightPrefab, 0.286f, 0.577f, 0.015f);

        CreateBodyPart(AlienLegLeftPrefab, -0.112f, -0.699f, 0f);
        CreateBodyPart(AlienLegRightPrefab, 0.097f, -0.699f, 0f);
        CreateBodyPart(AlienMainBodyPrefab, 0, 0.348f, 0f);
        CreateBodyPart(AlienSimpleBody1Prefab, 0.099f, -0.185f, 0);
        CreateBodyPart(AlienSimpleBody2Prefab, -0.098f, -0.155f, 0);
        CreateBodyPart(AlienSimpleBody3Prefab, 0.182f, 0.568f, 0);
        CreateBodyPart(AlienSimpleBody4Prefab, -0.237f, 0.568f, 0);
        CreateBodyPart(AlienSimpleBody5Prefab, 0, 0.682f, 0);

        // The same blood prefab is spawned four times, at four different offsets.
        CreateBodyPart(BloodEffectPrefab, 0f, 0.411f, 0f);
        CreateBodyPart(BloodEffectPrefab, 0f, -0.304f, 0f);
        CreateBodyPart(BloodEffectPrefab, 0.38f, 0.555f, 0f);
        CreateBodyPart(BloodEffectPrefab, -0.304f, 0.555f, 0f);

        // The sound prefab is a separate object spawned at the pivot, so it outlives the Destroy
        // that follows.
        Instantiate(SplashSfxPrefab, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
        Destroy(gameObject);
    }

    /// <summary>
    /// Spawns the prefab at this object's position plus (x, y, z) with no rotation. The part keeps
    /// its own x and y scale but takes this object's z scale. For example, a (1,1,1) prefab on a
    /// body with z scale 2 ends up (1,1,2).
    /// </summary>
    void CreateBodyPart(GameObject prefab, float x, float y, float z)
    {
        var go = Instantiate(prefab, new Vector3(gameObject.transform.position.x + x, gameObject.transform.position.y + y, gameObject.transform.position.z + z), Quaternion.identity);
        go.transform.localScale = new Vector3(go.transform.localScale.x, go.transform.localScale.y, gameObject.transform.localScale.z);
    }

    public void TriggerDeath()
    {
        if (Inited)
        {
            return;
        }

        Inited = true;
        var deadBody = Instantiate(AlienDeadBodyPrefab, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
        // Unlike CreateBodyPart, all three scale axes are copied, so the dead body matches this
        // body's size and mirroring.
        deadBody.transform.localScale = new Vector3(gameObject.transform.localScale.x, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
        var deadBodyManager = deadBody.GetComponent<AlienDeadBodyManager>();
        // Unity defers Destroy until after the current update, so the bone Transforms in the table
        // are still live during this call.
        deadBodyManager.UpdateBones(_bones);

        Destroy(gameObject);
    }
}
