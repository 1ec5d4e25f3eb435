/*
 * Loads the "Menu" scene once, on the first frame the public Activate flag is true, and quits the
 * application whenever Escape is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GotoScene : MonoBehaviour {
    public bool Activate;
    private bool isTriggered;

    private void Start() {
    }

    private void Update() {
        if (this.Activate && !this.isTriggered) {
            this.isTriggered = true;
            SceneManager.LoadScene("Menu");
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }
}
