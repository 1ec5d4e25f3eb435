/*
 * Info panel that hides the menu objects while it is shown and, after a short delay, closes on any
 * key or mouse click, showing them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoCanvasHandler : MonoBehaviour
{
    public GameObject StarGameObject;
    public GameObject InfoObject;
    public GameObject ExitObject;
    public GameObject MouseObj;

    private float endTime;
    // Start is called before the first frame update
    void Start()
    {
        endTime = Time.time + 0.2f;
    }

    private void OnEnable()
    {
        // On first activation OnEnable runs before Start, so Start's 0.2 s replaces this 0.1 s;
        // later activations use 0.1 s. The delay stops the input that opened the panel from
        // closing it the same frame.
        endTime = Time.time + 0.1f;
        StarGameObject.SetActive(false);
        InfoObject.SetActive(false);
        ExitObject.SetActive(false);
        MouseObj.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time > endTime)
        {
			// Several of these checks can call CloseCanvas in one frame; a repeated call only sets
			// the same active states again.
			if (Input.anyKeyDown)
			{
                CloseCanvas();
			}

            if(Input.GetMouseButtonDown(0))
            {
                CloseCanvas();
            }

            if(Input.GetKeyDown(KeyCode.Escape))
            {
                CloseCanvas();
            }
        }
    }

    private void CloseCanvas()
    {
        StarGameObject.SetActive(true);
        InfoObject.SetActive(true);
        ExitObject.SetActive(true);
        MouseObj.SetActive(true);
        gameObject.SetActive(false);
    }
}
