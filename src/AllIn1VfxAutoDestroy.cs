/*
 * Destroys its GameObject destroyTime seconds after Start, one second by default.
 */
using UnityEngine;

public class AllIn1VfxAutoDestroy : MonoBehaviour
{
    [SerializeField]
    private float destroyTime = 1f;

    void Start()
    {
        Destroy(gameObject, destroyTime);
    }
}
