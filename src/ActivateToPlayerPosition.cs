/*
 * When enabled, moves this object to the player's position shifted −2 on x and +11 on y, then
 * deactivates the player.
 */
using UnityEngine;

public class ActivateToPlayerPosition : MonoBehaviour
{
    public GameObject Player;

    private void OnEnable() {
        this.gameObject.transform.position = new Vector3(Player.transform.position.x - 2,Player.transform.position.y + 11,Player.transform.position.z);
        Player.SetActive(false);
    }
}
