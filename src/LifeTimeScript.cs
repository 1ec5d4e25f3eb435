/*
 * Destroys its GameObject lifeTime seconds after Start.
 */
using UnityEngine;

public class LifeTimeScript : MonoBehaviour
{
    public float lifeTime=5f;
    private float _endLife = 100f;

    void Start()
    {
        _endLife = Time.time + lifeTime;
    }

    /// <summary>
    /// Resets the deadline to now plus time instead of adding to it: with 1s left, AddMoreTime(2)
    /// leaves 2s.
    /// </summary>
    public void AddMoreTime(float time)
    {
        _endLife = Time.time + time;
    }

    void Update()
    {
        if(Time.time >= _endLife)
        {
            Destroy(gameObject);
        }
    }
}
