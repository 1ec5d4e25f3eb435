/*
 * Destroys its GameObject once the assigned particle system is no longer alive.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour {
    

	public ParticleSystem particleSystem;

	
	public void FixedUpdate()
    {
        if (particleSystem != null && !particleSystem.IsAlive())
        {
            Destroy(this.gameObject);
        }
	}
}
