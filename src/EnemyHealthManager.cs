/*
 * Tracks one enemy's health and turns its death into the effect for its EnemyType. An Alien goes
 * through DeathAnimationManager; a Saw, Ufo or Spider spawns an explosion and is destroyed; a
 * FlyingCar is switched into its end animation. Damage handles direct hits. RegisterLaser collects
 * laser projectiles, and DestroyAllLasers later cashes them in at 45 health each. ExplodeBody and
 * Explode act directly, without checking health.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyHealthManager : MonoBehaviour
{
    public int health = 100;
    public EnemyType enemyType;
    public DeathAnimationManager DeathAnimationManagerScript;
    public GameObject ExplosionPrefab;
    public AlienEnemyAI AlienEnemyAIScript;
    public GameObject UfoPartsPrefab;

    /// <summary>
    /// Lasers attached to this enemy, keyed by Unity instance ID, so registering the same object
    /// again is ignored. Only DestroyAllLasers empties it.
    /// </summary>
    private Dictionary<int, GameObject> _laserProjectiles = new Dictionary<int, GameObject>();

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Death needs health to drop below zero, so exactly 0 keeps the enemy alive. With 100 health,
    /// a hit of 100 leaves 0 and no death, and a further hit of 1 kills.
    /// </summary>
    public void Damage(int damage)
    {
        health -= damage;
        if (enemyType == EnemyType.Alien)
        {
            // Every hit on an Alien wakes its AI, including the killing hit.
            AlienEnemyAIScript.Trigger();
        }

        if (health < 0)
        {
            if (enemyType == EnemyType.Alien)
            {
                DeathAnimationManagerScript.TriggerDeath();
            }

            if (enemyType == EnemyType.Saw)
            {
                Explode(0, -1f, 0);
            }
            if (enemyType == EnemyType.Ufo)
            {
                Explode(0, +0.41f, 0);
            }
            if (enemyType == EnemyType.Spider)
            {
                Explode(0, +0.41f, 0);
            }
            if (enemyType == EnemyType.FlyingCar)
            {
                // A FlyingCar is not destroyed here; its AI takes over once IsEndAnimation is set.
                gameObject.GetComponent<FlyingCarAI>().IsEndAnimation = true;
            }
        }
    }

    public void RegisterLaser(GameObject obj)
    {
        if (!_laserProjectiles.ContainsKey(obj.GetInstanceID()))
        {
            _laserProjectiles.Add(obj.GetInstanceID(), obj);
        }
    }

    public int GetLaserCount()
    {
        return _laserProjectiles.Count;
    }

    public void DestroyAllLasers()
    {
        foreach (var laser in _laserProjectiles)
        {
            // Lasers without a ProjectileScript are skipped here but still counted in the damage
            // below.
            var script = laser.Value.GetComponent<ProjectileScript>();
            if (script != null)
            {
                script.DestroyLaser();
            }
        }

        // Each laser is worth 45 damage. Three lasers deal 135 and kill an enemy at 100 health,
        // while two deal 90 and leave it at 10.
        health -= _laserProjectiles.Count * 45;
        if (health < 0)
        {
            if (enemyType == EnemyType.Alien)
            {
                // On this path an Alien bursts into parts, rather than taking the dead-body path
                // that Damage uses.
                DeathAnimationManagerScript.ExplodeBody();
            }

            if (enemyType == EnemyType.Saw)
            {
                Explode(0, -1f, 0);
            }
            if (enemyType == EnemyType.Ufo)
            {
                Explode(0, +0.41f, 0);
            }
            if (enemyType == EnemyType.Spider)
            {
                Explode(0, +0.41f, 0);
            }
            if (enemyType == EnemyType.FlyingCar)
            {
                gameObject.GetComponent<FlyingCarAI>().IsEndAnimation = true;
            }
        }
        // Cleared after the damage is applied, so the same lasers cannot be cashed in a second
        // time.
        _laserProjectiles.Clear();
    }

    /// <summary>
    /// Only Alien and Ufo enemies react; every other type ignores this call.
    /// </summary>
    internal void ExplodeBody()
    {
        if (enemyType == EnemyType.Alien && DeathAnimationManagerScript != null)
        {
            DeathAnimationManagerScript.ExplodeBody();
        }

        if (enemyType == EnemyType.Ufo)
        {
            Instantiate(UfoPartsPrefab, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.identity);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Spawns the explosion at an offset from the pivot and then destroys the enemy. The callers
    /// use y -1 for a Saw and y +0.41 for a Ufo or Spider.
    /// </summary>
    internal void Explode(float x, float y, float z)
    {
        Instantiate(ExplosionPrefab, new Vector3(gameObject.transform.position.x + x, gameObject.transform.position.y + y, gameObject.transform.position.z + z), Quaternion.identity);
        Destroy(gameObject);
    }
}
