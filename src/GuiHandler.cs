/*
 * Drives the HUD. It shrinks the health and shield bars by moving a RectMask2D edge, tints each
 * bar by value, shows the icon for the current weapon and prints the ammo count. Start sets the
 * initial state to pistol, zero shield and full health. Other scripts call the public setters
 * afterwards.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class GuiHandler : MonoBehaviour
{
    public RectMask2D HealthMask;
    public RectMask2D ShieldMask;

    public Image HealthImage;
    public Image ShieldImage;

    public GameObject PistolIcon;
    public GameObject ShotgunIcon;
    public GameObject RifleIcon;
    public GameObject RocketIcon;
    public GameObject LaserIcon;

    public TextMeshProUGUI AmmoText;

    private float HealthMaskLength = 100f;
    private float ShieldMaskLength = 100f;
    /// <summary>
    /// The mask edge sits at BarMin when the bar is empty and at BarMax when it is full.
    /// </summary>
    private const float BarMin = 101.3f;
    private const float BarMax = -152.9f;

    // Start is called before the first frame update
    void Start()
    {
        // Both lengths are 152.9 + 101.3 = 254.2, the full travel of the mask edge between the
        // empty and full positions.
        HealthMaskLength = Mathf.Abs(Mathf.Abs(BarMax) + Mathf.Abs(BarMin));
        ShieldMaskLength = Mathf.Abs(Mathf.Abs(BarMax) + Mathf.Abs(BarMin));    

        PistolIcon.SetActive(true);
        ShotgunIcon.SetActive(false);
        RifleIcon.SetActive(false);
        RocketIcon.SetActive(false);
        LaserIcon.SetActive(false);
   
        SetShieldValue(0);
        SetHealthValue(100);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateAmmoState(int ammo)
    {
        AmmoText.text = ammo.ToString();
    }

    public void ChangeWeaponIcon(WeaponType weaponType)
    {

        // Every icon is hidden first, so at most one stays visible; a WeaponType with no matching
        // branch leaves all five hidden.
        PistolIcon.SetActive(false);
        ShotgunIcon.SetActive(false);
        RifleIcon.SetActive(false);
        RocketIcon.SetActive(false);
        LaserIcon.SetActive(false);

        if(weaponType == WeaponType.Pistol)
        {
            PistolIcon.SetActive(true);
        }
        
        if(weaponType == WeaponType.Shotgun)
        {
            ShotgunIcon.SetActive(true);
        }

        if(weaponType == WeaponType.Rifle)
        {
            RifleIcon.SetActive(true);
        }

        if(weaponType == WeaponType.RocketLauncher)
        {
            RocketIcon.SetActive(true);
        }

        if(weaponType == WeaponType.Laser)
        {
            LaserIcon.SetActive(true);
        }
    }

    public void SetShieldValue(float shieldValue)
    {        
        SetState(ShieldMask,shieldValue, ShieldImage, ShieldMaskLength);
    }

    public void SetHealthValue(float healthValue)
    {
        SetState(HealthMask,healthValue, HealthImage, HealthMaskLength);
    }

    /// <summary>
    /// Sets the mask edge from a value on a 0–100 scale and picks a tint by threshold. Values above
    /// 100 are not clamped and push the edge past BarMax.
    /// </summary>
    private void SetState(RectMask2D mask, float val, Image image, float maskLength)
    {
        // A negative value empties the bar completely and tints it full red.
        if(val < 0)
        {
            mask.padding = new Vector3(mask.padding.x, mask.padding.y, BarMin);
            image.color = new Color32(255,0,0,225);          
            return;
        }

        // Scales the value to mask travel: 254.2 / 100 × 50 = 127.1, so 50 puts the edge at 101.3
        // − 127.1 = −25.8, and 100 lands exactly on BarMax.
        float percentage = (maskLength/100)*val;

        // Only the third padding component changes; the first two are carried over from the
        // current padding.
        mask.padding = new Vector3(mask.padding.x, mask.padding.y, BarMin - percentage);

        // Tint steps: above 60 white, 31–60 pale red, 21–30 and 11–20 deeper reds, 10 and below
        // pure red; all with alpha 225.
        if(val > 60)
            image.color = new Color32(255,255,255,225);

        if(val <= 60 && val > 30)
            image.color = new Color32(255,190,190,225);

        if(val <= 30 && val > 20)
            image.color = new Color32(255,125,125,225);

        if(val <= 20 && val > 10)
            image.color = new Color32(255,60,60,225);

        if(val <= 10)
            image.color = new Color32(255,0,0,225);
    }
}
