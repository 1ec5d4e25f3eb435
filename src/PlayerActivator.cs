/*
 * On the first frame Activate is true, moves the real player to a fixed position, shows it and
 * hides the fake player; this happens only once.
 */
using UnityEngine;

public class PlayerActivator : MonoBehaviour {
    public GameObject Player;
    public GameObject FakePlayer;
    public bool Activate;
    private bool istriggered;

    private void Start() {
    }

    private void Update() {
        if (this.Activate && !this.istriggered) {
            this.istriggered = true;
            this.Player.transform.position = new Vector3(0.02f, 7.75f, -0.1803082f);
            this.Player.SetActive(true);
            this.FakePlayer.SetActive(false);
        }
    }
}
