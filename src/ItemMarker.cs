/*
 * Makes an item and all of its child meshes pulse by ramping their emission colour up and down
 * every frame. At Start it uses each main texture as the emission map and turns shadows off. All
 * three channels move together, so the glow changes in brightness but not in hue.
 */
using UnityEngine;

public class ItemMarker : MonoBehaviour
{
    private MeshRenderer[] _meshRenderers;

    // 1f = bright | 255f = maximum
    private float red = 0f;
    private float green = 0f;
    private float blue = 0f;

    // current color
    private float redCurrent = 16f;
    private float greenCurrent = 16f;
    private float blueCurrent = 16f;

    private float _step = 5f;

    // Set max color
    private const float greenMax = 140;

    private bool reversedSteped = false;

    void Start()
    {
        _meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();

        foreach (var mr in _meshRenderers)
        {
            mr.material.EnableKeyword("_EMISSION");
            mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            mr.receiveShadows = false;
            mr.material.SetTexture("_EmissionMap", mr.material.GetTexture("_MainTex"));
        }
    }

    void Update()
    {
        // color change
        if (greenCurrent > greenMax)
        {
            reversedSteped = true;
        }
        if (greenCurrent < 0f)
        {
            reversedSteped = false;
        }

        // Steps are applied per frame and are not scaled by time, so the pulse speed follows the
        // frame rate.
        if (reversedSteped)
        {
            redCurrent -= _step;
            greenCurrent -= _step;
            blueCurrent -= _step;
        }
        else
        {
            redCurrent += _step;
            greenCurrent += _step;
            blueCurrent += _step;
        }

        red = redCurrent / 255f;
        green = greenCurrent / 255f;
        blue = blueCurrent / 255f;

        // Apply brightness to all Marker Materials
        foreach (var mr in _meshRenderers)
        {
            mr.material.SetColor("_EmissionColor", new Color(red, green, blue, 1f));
        }
    }
}
