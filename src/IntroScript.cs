/*
 * Runs the intro. Start plays the monologue and shows only the intro camera, hiding the player,
 * GUI, main camera and chamber. Once EndOfIntro is set from outside, the next Update swaps this
 * around: the fake player is hidden; the real player, camera, GUI and chamber are shown; and this
 * object is destroyed.
 */
using UnityEngine;

public class IntroScript : MonoBehaviour {
    public AudioSource Monolog;
    public GameObject Player;
    public GameObject PlayerFake;
    public GameObject GUI;
    public GameObject VirtualCamera;
    public GameObject VirtualCameraIntro;
    public GameObject CryChamber;
    public bool EndOfIntro;
    private bool Closed = false;

    private void Start() {
        this.Monolog.Play();
        this.GUI.SetActive(false);
        this.Player.SetActive(false);
        this.VirtualCamera.SetActive(false);
        this.CryChamber.SetActive(false);
        this.VirtualCameraIntro.SetActive(true);
    }

    private void Update() {
        if (this.EndOfIntro && ! this.Closed) {
            this.Closed = true;
            this.VirtualCameraIntro.SetActive(false);
            this.PlayerFake.SetActive(false);
            this.VirtualCamera.SetActive(true);
            this.Player.SetActive(true);
            this.GUI.SetActive(true);
            this.CryChamber.SetActive(true);
            Destroy(this.gameObject);
        }
    }
}
