using UnityEngine;

/// <summary>
/// The player's health and armour. Armour takes damage first; the HUD bars follow every change, and
/// at 0 the player dies and the pause menu is asked to open.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    public GuiHandler GuiHandler;

    /// <summary>
    /// Both bars are full at 100, the value GuiHandler treats as 100%.
    /// </summary>
    private const int MaxValue = 100;
    private int health = MaxValue;
    private int armor = 0;

    public bool IsDead { get; private set; }

    /// <summary>
    /// Armour absorbs what it can and the rest comes off health; for example 45 armour and a hit of
    /// 50 leave 0 armour and 95 health. A dead player takes no more damage.
    /// </summary>
    public void DamagePlayer(int damage)
    {
        if (IsDead)
        {
            return;
        }

        armor -= damage;
        if (armor < 0)
        {
            health += armor;
            armor = 0;
        }

        UpdateGui();
        PlayerVocal.Instance.PlayHitSound();

        if (health <= 0)
        {
            IsDead = true;
            PauseMenu.Instance.TriggerPauseGame();
        }
    }

    public void GiveArmor(int amount)
    {
        armor = Mathf.Min(armor + amount, MaxValue);
        UpdateGui();
    }

    public void GiveHealth(int amount)
    {
        health = Mathf.Min(health + amount, MaxValue);
        UpdateGui();
    }

    /// <summary>
    /// Brings the player back alive with full health and no armour, as at the start.
    /// </summary>
    public void Restore()
    {
        IsDead = false;
        health = MaxValue;
        armor = 0;
        UpdateGui();
    }

    private void UpdateGui()
    {
        GuiHandler.SetShieldValue(armor);
        GuiHandler.SetHealthValue(health);
    }
}
