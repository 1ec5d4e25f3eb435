using UnityEngine;

/// <summary>
/// Pushes the inspector value into the animator's "Blend" parameter every frame, so it can be
/// edited live.
/// </summary>
public class BlendFacade : MonoBehaviour
{
    public float Blend;

    public Animator BlendAnimator;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        BlendAnimator.SetFloat("Blend", Blend);
    }
}
