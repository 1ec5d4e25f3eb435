/*
 * Hides the system cursor and each frame moves this object to the mouse position, 75 units in
 * front of the main camera. Its emission meanwhile pulses green between 0 and 155/255.
 */
using UnityEngine;

public class Mouse_Controller : MonoBehaviour
{
    Vector3 Offset = new Vector3(0.48f, -0.48f, 0);
    private bool _colorIncresing = true;
    private Material _material;
    private int timer_max = 2;
    private int timer_step = 0;
    private float greenCurrent = 16;
    private float green;

    GUIStyle headStyle = new GUIStyle();
    void Start()
    {
        _material = GetComponent<Renderer>().material;
        _material.EnableKeyword("_EMISSION");

        headStyle.fontSize = 30;
        headStyle.normal.textColor = Color.white;

        Cursor.visible = false;
    }

    void Update()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = 75f; //Distance of sphere from camera along z axis
        // ScreenToWorldPoint treats z as the distance from the camera, so the pixel x and y land
        // on a plane at that depth.
        Vector3 position = Camera.main.ScreenToWorldPoint(mousePos);
        transform.position = new Vector3(position.x, position.y, position.z);

        timer_step++;

        // Same triangle pulse as the menu items but capped at 155: 155 steps of three frames,
        // about 465 frames each way.
        if (timer_step > timer_max)
        {
            if (_colorIncresing)
            {
                greenCurrent++;
            }
            else
            {
                greenCurrent--;
            }

            timer_step = 0;
        }

        if (greenCurrent > 155)
        {
            greenCurrent = 155;
            _colorIncresing = false;
        }

        if (greenCurrent < 0.1f)
        {
            greenCurrent = 0;
            _colorIncresing = true;
        }

        _material.GetColor("_EmissionColor");
        green = greenCurrent / 255;
        _material.SetColor("_EmissionColor", new Color(0, green, 0, 1f));
    }

    void OnGUI()
    {
    }
}
