/*
 * Hides the GUI whenever this component is enabled, and loads "FallingScene" once, on the first
 * frame NextLevelPhase is true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OutroScript : MonoBehaviour {
    public bool NextLevelPhase;
    private bool triggered;
    public GameObject GUI;
    void Start() {

    }

    private void OnEnable() {
        GUI.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (this.NextLevelPhase && ! this.triggered) {
            this.triggered = true;
            SceneManager.LoadScene("FallingScene");
        }
    }
}
