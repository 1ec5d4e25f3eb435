/*
 * Forwards damage, body-explosion and laser register, clear and count calls to the assigned
 * EnemyHealthManager, so a collider object can reach the manager directly.
 */
using UnityEngine;

public class AlienColConnector : MonoBehaviour
{
    /// <summary>
    /// Must be assigned, because every method calls through it without a null check.
    /// </summary>
    public EnemyHealthManager EnemyHealthManagerScript;

    public void Damage(int damage)
    {
        EnemyHealthManagerScript.Damage(damage);
    }

    public void ExplodeBody()
    {
        EnemyHealthManagerScript.ExplodeBody();
    }

    public void RegisterLaser(GameObject obj)
    {
        EnemyHealthManagerScript.RegisterLaser(obj);
    }

    public void DestroyAllLaser()
    {
        EnemyHealthManagerScript.DestroyAllLasers();
    }

    public int GetLaserCount()
    {
        return EnemyHealthManagerScript.GetLaserCount();
    }
}
