using UnityEngine;


/// <summary>
/// Unloads the first three level sections once the player has moved past them.
/// </summary>
public class LevelManager : MonoBehaviour
{    
    public GameObject PlayerObj;
    public GameObject Section_01_Hangar_Obj;
    public GameObject Section_02_Weapon_Room_Obj;
    public GameObject Section_03_Concrete_Obj;

    private bool section_01_02_03_destroyed = false;

    // Start is called before the first frame update
    void Start()
    {       
    }

    // Update is called once per frame
    void Update()    
    {
        // The flag makes the destroy happen once; at z greater than 27 the player is taken to be
        // beyond those sections.
        if(!section_01_02_03_destroyed && PlayerObj.transform.position.z > 27)
        {
            section_01_02_03_destroyed = true;

            Destroy(Section_01_Hangar_Obj);
            Destroy(Section_02_Weapon_Room_Obj);
            Destroy(Section_03_Concrete_Obj);
        }        
    }
}
