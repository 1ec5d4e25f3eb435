/*
 * Destroys its GameObject a set time after ActivatePart is called, and until then leaves it alive
 * indefinitely.
 */
using UnityEngine;

public class LifeTimeFromEnabled : MonoBehaviour
{
    private float _endLife = 100f;

    private bool _isActivated = false;

    public void ActivatePart(float lifeTime = 2f)
    {
        _isActivated = true;
        // Calling this again restarts the countdown from the current time.
        _endLife = Time.time + lifeTime;
    }

    void Update()
    {
        if(_isActivated && Time.time >= _endLife)
        {
            Destroy(gameObject);
        }
    }
}
