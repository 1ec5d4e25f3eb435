/*
 * Moves this object to the mouse position in screen pixels every frame.
 */
using UnityEngine;

public class MouseGUI : MonoBehaviour
{
    void Update()
    {
        transform.position = Input.mousePosition;
    }
}
