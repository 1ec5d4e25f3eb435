/*
 * Drives one 3D main-menu item, chosen by MenuType, that reacts to a cursor collider touching it.
 * Collision enter and exit set a hover flag and a pending state. Update enlarges the item and
 * plays a sound on each state change, pulses its emission green while hovered, and on click starts
 * the game, opens the info canvas or quits. Starting the game fades the music for 2 s before
 * loading DemoScene, and during that time all other input is skipped.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu_Handler : MonoBehaviour
{
    /// <summary>
    /// Hover reacts only to a colliding object with exactly this name.
    /// </summary>
    private const string MouseColliderName = "Mouse_Collider";
    private bool _isMouseOver = false;
    private float _multiplier = 1.5f;
    private Vector3 _currentSize;

    /// <summary>
    /// Collisions set _nextStateID and Update copies it here; the scale and sound change runs only
    /// on the frame the two differ.
    /// </summary>
    private byte _currentStateID = 0; //0:start, 1:mouseenter, 2:mouseexit
    private byte _nextStateID;

    public AudioSource audioSource;
    public AudioClip mouseUpAudioClip;
    private bool _colorIncresing = true;
    private Material _material;
    private int timer_max = 2;
    private int timer_step = 0;
    private float greenCurrent = 16;
    private float green;

    public MenuType MenuType;

    public GameObject InfoCanvas;
    public GameObject FadeOutCanvas;

    public GameObject MouseObj;
    public AudioSource Music;
    public AudioSource MenuHitSfx;

    private bool nextSceneTriggered = false;
    private float gotoWait;
    // Start is called before the first frame update
    void Start()
    {
        _currentSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        _material = GetComponent<Renderer>().material;
        _material.EnableKeyword("_EMISSION");
        // The components are used as given, not scaled to 0..1, so the emission is far above a
        // white of 1.
        _material.SetColor("_EmissionColor", new Color(255, 255, 255, 1f));

        if(MenuType == MenuType.Info)
        {
            InfoCanvas.SetActive(false);
        }
	}

    // Update is called once per frame
    void Update()
    {
        if(nextSceneTriggered)
        {
            if(Music.volume > 0)
			{
                // At 0.001 per frame, a volume of 1 takes 1000 frames to reach 0; at 60 fps the 2
                // s wait lowers it by only about 0.12 before the scene loads.
                Music.volume -= 0.001f;
			}

            if (Time.time > gotoWait)
			{
                SceneManager.LoadScene("DemoScene");
			}
            return;
		}

        if(Input.GetMouseButtonDown(0))
		{
			if(_isMouseOver)
			{
                switch(MenuType)
				{
                    case MenuType.StartGame:
                    {
                        if(nextSceneTriggered == false)
						{
                            nextSceneTriggered = true;
                            gotoWait = Time.time + 2f;
                            MouseObj.SetActive(false);
                            MenuHitSfx.Play();
                            FadeOutCanvas.GetComponent<Animator>().SetTrigger("FadeOut");
                        }
                        break;
					}
                    case MenuType.Info:
                    {
                        InfoCanvas.SetActive(true);
                        break;
					}
                    case MenuType.Quit:
                    {
                        Application.Quit();
                        break;
					}
                    default:
                    {
                        break;
					}
				}
			}
		}

        if(_isMouseOver)
        {
            UpdateColor();
        }
        
        
        // Frames without a new state return here, after the click and color handling.
        if(_currentStateID != _nextStateID)
        {
            _currentStateID = _nextStateID;
        }
        else
        {
            return;
        }
        
        if(!_isMouseOver)
        {
            // Restores the scale captured in Start and the white emission.
            transform.localScale = new Vector3(_currentSize.x, _currentSize.y, _currentSize.z);
            _material.SetColor("_EmissionColor", new Color(255, 255, 255, 1f));
        }
        else
        {
            transform.localScale = new Vector3(_currentSize.x * _multiplier, _currentSize.y * _multiplier, _currentSize.z * _multiplier);

            PlayAudioClip();
        }
    }

    private void PlayAudioClip()
    {
        if(mouseUpAudioClip != null)
        {
            audioSource.PlayOneShot(mouseUpAudioClip, 1);
        }
    }

    private void UpdateColor()
    {
        // Green moves one step every third frame (timer_step passing 2), bouncing between 0 and
        // 255; going from 16 to 255 takes 239 steps, about 717 frames.
        timer_step++;

        if(timer_step > timer_max)
        {
            if(_colorIncresing)
            {
                greenCurrent++;
            }
            else
            {
                greenCurrent--;
            }
        
            timer_step = 0;
        }

        if(greenCurrent > 255)
        {
            greenCurrent = 255;
            _colorIncresing = false;
        }

        // The lower bound uses 0.1 because greenCurrent is a float that moves in whole steps.
        if(greenCurrent < 0.1f)
        {
            greenCurrent = 0;
            _colorIncresing = true;
        }

        _material.GetColor("_EmissionColor");
        // Dividing by 255 maps the step count onto the 0..1 color channel.
        green = greenCurrent / 255;
        _material.SetColor("_EmissionColor", new Color(0, green, 0, 1f));
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.name == MouseColliderName)
        {
            Debug.Log("Collision entered:" + collision.gameObject.name);

            _isMouseOver = true;
            _nextStateID = 1;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if(collision.gameObject.name == MouseColliderName)
        {
            Debug.Log("Collision exit:" + collision.gameObject.name);

            _isMouseOver = false;
            _nextStateID = 2;
        }
    }
}
