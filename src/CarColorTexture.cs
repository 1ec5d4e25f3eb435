/*
 * Gives a car a random body colour at Start and a fixed blue tint for its windows, and switches
 * both kinds of material to a glossy metallic look.
 */
using UnityEngine;

public class CarColorTexture : MonoBehaviour {

	private MeshRenderer _meshRenderer;

	// Use this for initialization
	void Start () {

        _meshRenderer = gameObject.GetComponent<MeshRenderer>();

        Color newCol = new Color(UnityEngine.Random.Range(0f, 1f),
            UnityEngine.Random.Range(0f, 1f),
        UnityEngine.Random.Range(0f, 1f));

        // Reading renderer.materials gives this renderer its own material instances, so each car's
        // colour leaves the shared material assets unchanged.
        foreach (var mat in _meshRenderer.materials)
        {
            // Materials are matched by a substring of their name, so a name containing both words
            // gets the window settings last.
            if (mat.name.Contains("Body"))
            {
                mat.color = newCol;
                mat.EnableKeyword("_METALLICGLOSSMAP");
                mat.SetFloat("_GlossMapScale", 0.86f);
                mat.SetFloat("_Metallic", 1f);
            }

            if (mat.name.Contains("Window"))
            {
                mat.EnableKeyword("_METALLICGLOSSMAP");
                mat.color = new Color(.1f, .1f, .8f);
                mat.SetFloat("_GlossMapScale", 1f);
                mat.SetFloat("_Metallic", 1f);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {

    }
}
