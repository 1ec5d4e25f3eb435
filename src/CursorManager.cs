using UnityEngine;

public class CursorManager : MonoBehaviour
{
    [SerializeField]
    private Texture2D cursorTexture;
    private Vector2 cursorHotspot;

    // Start is called before the first frame update    
    private void Start()
    {                    
        // Hotspot at the texture centre so the crosshair points at its middle; integer division
        // rounds odd sizes down.
        cursorHotspot = new Vector2(cursorTexture.width / 2, cursorTexture.height / 2);
        Cursor.SetCursor(cursorTexture, cursorHotspot, CursorMode.Auto);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    // Update is called once per frame
    void Update()
    { 
    }

    private void OnTriggerEnter(Collider other)
    { 
    }
}
