/*
 * Shows the projectile when Space is released and hides it once its particle system is no longer
 * alive.
 */
using UnityEngine;

public class PlayAnimOnKeyUp : MonoBehaviour
{
    public GameObject mainProjectile;
    public ParticleSystem mainParticleSystem;

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            mainProjectile.SetActive(true);
        }

        if(mainParticleSystem.IsAlive() == false)
        {
            mainProjectile.SetActive(false);
        }
    }
}
