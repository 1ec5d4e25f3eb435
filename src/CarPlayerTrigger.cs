using UnityEngine;
using UnityEngine.SceneManagement;

public class CarPlayerTrigger : MonoBehaviour
{
    private int PlayerLayer = 9;

    public bool IsActivated = false;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    { 
    }

    private void OnTriggerEnter(Collider other)
    { 
        if (other != null && other.gameObject != null && other.gameObject.layer == PlayerLayer && IsActivated)
        {
            // Ends the level only after IsActivated has been set elsewhere.
            SceneManager.LoadScene("EndScene");
        }
    }
}
