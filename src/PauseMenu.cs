/*
 * Holds the game's pause, death and checkpoint flow as a scene singleton. Escape toggles pause,
 * and TriggerPauseGame opens the menu after a delay. Pausing sets timeScale to 0 and publishes the
 * state through the static IsPaused, which UfoAI reads to freeze itself. CheckpointTrigger feeds
 * AddCheckpoint, and LoadLastCheckpoint restores health, repositions or re-enables the player and
 * resumes. DeadAction locks the menu open until a checkpoint is loaded or the scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject PauseMenuCanvas;
    public GameObject MouseCursor;
    public GameObject Player;
    public GameObject LoadLastCheckpointButton;
    public GameObject VirtualCamera;

    public PlayerHealth PlayerHealthScript = null;

    /// <summary>
    /// Static, so it outlives scene loads; the scene-changing methods reset it explicitly.
    /// </summary>
    public static bool IsPaused;

    private bool _triggerPauseMenu = false;
    /// <summary>
    /// An absolute Time.time deadline for the delayed pause; it does not advance while timeScale is
    /// 0.
    /// </summary>
    private float _triggerTime = 0;

    public CarEmitterScript CarEmitterScript = null;
    private static PauseMenu _instance;
    public static PauseMenu Instance {get { return _instance; } }   
    
    private bool isDead = false;
    private bool CheckpointInited = false;
    private Vector3 LastCheckpoint;    
    private void Awake()
    {
        // A previous instance destroyed with its scene compares equal to null under Unity's
        // overload, so a new scene's menu takes over the slot.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        } 
        else 
        {
            _instance = this;
        }    
    }
    void Start()
    {
        PauseMenuCanvas.SetActive(false);
        MouseCursor.SetActive(false);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.None;

        // Falling scenes allow a checkpoint reload from the start, without ever touching a
        // checkpoint.
        if(IsFallingScene)
        {
            CheckpointInited = true;
        }
    }

    public bool IsFallingScene = false;

    void Update()
    {
        if (!IsPaused && Input.GetKeyDown(KeyCode.Escape) )
        {
            PauseGame();
            // Returning skips the delayed-trigger check in the same frame as a manual toggle.
            return;
        } 
        else if (IsPaused && Input.GetKeyDown(KeyCode.Escape) ) 
        {
            ResumeGame();
            return;
        }

        // If the game is already paused when the delay runs out, the request is dropped and does
        // not queue.
        if(_triggerPauseMenu && Time.time > _triggerTime)
        {
            _triggerPauseMenu = false;
            if(!IsPaused)
            {
                PauseGame();
            }
        }
    }

    public void AddCheckpoint(Transform transform)
    {
        CheckpointInited = true;
        // The position is copied into a Vector3, so the checkpoint object can be destroyed right
        // after, as CheckpointTrigger does.
        LastCheckpoint = new Vector3(transform.position.x, transform.position.y, transform.position.z); 
    }

    public void LoadLastCheckpoint()
    {
        if(PlayerHealthScript != null && PlayerHealthScript.IsDead)
        {
            PlayerHealthScript.Restore();
        }

        // Clearing isDead must come before ResumeGame at the end, which returns early while it is
        // set.
        isDead = false;

        if(!IsFallingScene)
        {
            // LastCheckpoint stays at Vector3.zero until AddCheckpoint has run.
            Player.transform.position = new Vector3(LastCheckpoint.x, LastCheckpoint.y, LastCheckpoint.z);            
        }

        // Falling scenes restart the car emitter and reactivate the player instead of teleporting;
        // ActivateToPlayerPosition is one script that deactivates the player.
        if(IsFallingScene && CarEmitterScript != null)
        {            
           CarEmitterScript.ResetEmitterTime();
           Player.SetActive(true);
        }
        
        if(VirtualCamera != null)
        {
            VirtualCamera.SetActive(true);
        }
        
        ResumeGame();
    }

    public void TriggerPauseGame()
    {
        _triggerTime = Time.time + 3f;
        _triggerPauseMenu = true;
    }

    public void PauseGame()
    {
        PauseMenuCanvas.SetActive(true);
        MouseCursor.SetActive(true);
        Cursor.visible = true;

        Cursor.lockState = CursorLockMode.None;
        // A timeScale of 0 freezes physics and the scaled Time.time that the delayed trigger and
        // UfoAI timers use.
        Time.timeScale = 0; 
        IsPaused = true;
        
        // The reload button is shown only when a checkpoint exists.
        if(CheckpointInited && LoadLastCheckpointButton != null)
            LoadLastCheckpointButton.SetActive(true);
        else if(!CheckpointInited && LoadLastCheckpointButton != null)
            LoadLastCheckpointButton.SetActive(false);
    }

    public void DeadAction()
    {
        // Setting isDead before pausing makes Escape and ResumeGame unable to close the menu.
        isDead = true;
        PauseGame();
    }
    
    public void ResumeGame()
    {
        if(isDead)
            return;

        PauseMenuCanvas.SetActive(false);
        MouseCursor.SetActive(false);
        Cursor.visible = false;        
        Cursor.lockState = CursorLockMode.None;       
        Time.timeScale = 1; 
        IsPaused = false;
    }

    public void ReloadDemoScene()
    {
        if(MusicHandler.Instance != null)
        {
            MusicHandler.Instance.StopMusic();
        }
        
        PauseMenuCanvas.SetActive(false);
        MouseCursor.SetActive(false);
        Cursor.visible = false;
        // timeScale and the static pause flag persist across scene loads, so both are reset before
        // loading.
        IsPaused = false;
        Cursor.lockState = CursorLockMode.None;        
        Time.timeScale = 1; 
        _triggerPauseMenu = false;
        SceneManager.LoadScene("DemoScene");
    }

    public void GoToMainMenu()
    {
         Time.timeScale = 1;    
        IsPaused = false;
        if(MusicHandler.Instance != null)
        {
            MusicHandler.Instance.StopMusic();
        }        
        SceneManager.LoadScene("Menu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    
}
