/*
 * Cross-fades from QbMusic to MusicBoss once a layer-9 object enters the trigger; when no fade is
 * running, holding N or M nudges both tracks' volume.
 */
using UnityEngine;

public class MusicFadeTrigger : MonoBehaviour {
    int PlayerLayer = 9;
    float currentMusicVolume = 0.56f;
    private bool isTriggered;
    private bool isAnimating;
    private bool fadeNext;
    public AudioSource QbMusic;
    public AudioSource MusicBoss;
    public void Update() {
        if (this.isAnimating) {
            // The fade-out step is 0.001 per frame, so from 0.56 it takes about 540 frames to drop
            // under 0.02, which makes the fade's length depend on frame rate.
            if(QbMusic.volume > 0.01) {
                QbMusic.volume -= 0.001f;
            }

            // When QbMusic is nearly silent, the tracks are switched once; fadeNext guards this
            // switch and gates the fade-in below.
            if (QbMusic.volume < 0.02f && ! this.fadeNext) {
                QbMusic.Stop();
                MusicBoss.volume = 0;
                MusicBoss.Play();
                this.fadeNext = true;
            }

            // The fade-in raises MusicBoss by 0.01 per frame until it reaches or passes the
            // target, which ends the animation.
            if (MusicBoss.volume < this.currentMusicVolume && this.fadeNext) {
                MusicBoss.volume += 0.01f;
            }

            if (MusicBoss.volume > this.currentMusicVolume && this.fadeNext) {
                this.isAnimating = false;
            }

            if(MusicBoss.volume == this.currentMusicVolume && this.fadeNext) {
                this.isAnimating = false;
            }

            if (MusicBoss.volume == 1 && this.fadeNext) {
                this.isAnimating = false;
            }

            // While a fade runs, the N and M volume keys are ignored.
            return;
        }


        if (Input.GetKey(KeyCode.N)) {
            if (this.QbMusic != null && this.QbMusic.isActiveAndEnabled) {
                this.QbMusic.volume += 0.005f;
            }

            if (this.MusicBoss != null && this.MusicBoss.isActiveAndEnabled) {
                this.MusicBoss.volume += 0.005f;
            }
        }

        if (Input.GetKey(KeyCode.M)) {
            // M lowers a volume only while it is above 0.1, so the keys cannot take a track below
            // about 0.1.
            if (this.QbMusic != null && this.QbMusic.isActiveAndEnabled && this.QbMusic.volume > 0.1f) {
                this.QbMusic.volume -= 0.005f;
            }

            if (this.MusicBoss != null && this.MusicBoss.isActiveAndEnabled && this.MusicBoss.volume > 0.1f) {
                this.MusicBoss.volume -= 0.005f;
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other != null &&
            other.gameObject != null &&
            other.gameObject.layer == this.PlayerLayer &&
            !this.isTriggered) {
            // The boss target is 0.1 below QbMusic's volume at entry; for example, 0.6 gives 0.5.
            this.currentMusicVolume = this.QbMusic.volume - 0.1f;
            this.isTriggered = true;
            this.isAnimating = true;
            this.fadeNext = false;
        }
    }
}
