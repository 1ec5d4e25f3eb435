using UnityEngine;

/// <summary>
/// Scrolls the first material's main texture vertically.
/// </summary>
public class MaterialOffsetAnimation : MonoBehaviour
{
    private MeshRenderer _meshRenderer;

    private Material _material;

    private float _offset = 0;

    // Start is called before the first frame update
    void Start()
    {
        _meshRenderer = gameObject.GetComponent<MeshRenderer>();
        // Only the first material slot scrolls. Reading materials gives this renderer its own
        // copy.
        _material = _meshRenderer.materials[0];
    }

    // Update is called once per frame
    void Update()
    {
        // The offset grows by 0.01 per frame, so the scroll speed depends on frame rate.
        _offset += 0.01f;
        // Wrapping back to 0 keeps the offset from growing without bound.
        if (_offset > 1000)
        {
            _offset = 0;
        }

        _material.SetTextureOffset("_MainTex", new Vector2(0, _offset));
    }
}
