/*
 * Poses a dead body by copying world rotations and positions from a name-keyed set of source bones
 * onto this object's matching bones, and destroys the body once it falls below y = -50. The bone
 * fields are gathered into a dictionary under fixed string keys, either in Start or on the first
 * UpdateBones call, so UpdateBones works even if it runs before Start. Callers must pass
 * dictionaries that use those same keys, because the indexer throws on any key that was never
 * added.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlienDeadBodyManager : MonoBehaviour
{
    public Transform Hips;
    public Transform RightUpLeg;
    public Transform RightLeg;
    public Transform RightFoot;
    public Transform RightShoulder;
    public Transform RightArm;
    public Transform RightForeArm;
    public Transform RightHand;
    public Transform LeftUpLeg;
    /// <summary>
    /// Its dictionary key is "LefLeg", so a source dictionary must use that exact string for this
    /// bone.
    /// </summary>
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

    private Dictionary<string, Transform> _bones = new Dictionary<string, Transform>();

    private bool enableRagDoll = true;

    void Start()
    {
        // Guarding on Count keeps InitDictionary from running twice, since adding an existing key
        // again would throw.
        if (_bones.Count == 0)
        {
            InitDictionary();
        }
    }

    public void Update()
    {
        // A body that has fallen below -50 on y is removed rather than kept falling.
        if (transform.position.y < -50.0f)
        {
            Destroy(this.gameObject);
        }
    }

    public void UpdateBones(Dictionary<string, Transform> bones)
    {
        if (_bones.Count == 0)
        {
            InitDictionary();
        }

        foreach (KeyValuePair<string, Transform> item in bones)
        {
            if (!enableRagDoll)
            {
                Rigidbody rigidbody = _bones[item.Key].GetComponent<Rigidbody>();

                if (rigidbody != null)
                {
                    rigidbody.isKinematic = true;
                }

                Collider collider = _bones[item.Key].GetComponent<Collider>();

                if (collider != null)
                {
                    collider.enabled = false;
                }
            }


            // Head and Neck keep their own pose; every other bone in the source dictionary is
            // copied.
            if (item.Key != "Head" && item.Key != "Neck")
            {
                Transform src = item.Value;

                // Rotation is written before position, both in world space, and each is rebuilt
                // into a new Vector3 from the source's components.
                _bones[item.Key].transform.eulerAngles = new Vector3(src.transform.eulerAngles.x, src.transform.eulerAngles.y, src.transform.eulerAngles.z);
                _bones[item.Key].transform.position = new Vector3(src.transform.position.x, src.transform.position.y, src.transform.position.z);
            }
        }
    }

    private void InitDictionary()
    {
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


}
