/*
 * Starts the particle system once, on the first frame IsPlaying is true; later changes to the flag
 * have no effect.
 */
using UnityEngine;

public class ParticleSystemPlayer : MonoBehaviour {
    public ParticleSystem ParticleSystem;
    public bool IsPlaying;
    private bool triggered;

    private void Update() {
        if (this.IsPlaying && !this.triggered) {
            this.triggered = true;
            this.ParticleSystem.Play();
        }
    }
}
