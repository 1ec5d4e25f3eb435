/*
 * Enlarges this object to 1.2 times its original size while the pointer is over it and replays a
 * selection sound.
 */
using UnityEngine;

public class OnMouseScale : MonoBehaviour
{   
    private float XScale = 5;
    private float YScale = 4;

    public AudioClip MenuSelect;

    private AudioSource AudioPlayer;

    public void Start()
    {
        // The starting scale is captured here, so the hover size is always relative to it; for
        // example, 5×4 becomes 6×4.8, and PointerExit restores 5×4.
        XScale = transform.localScale.x;
        YScale = transform.localScale.y; 
        AudioPlayer = GetComponent<AudioSource>();
        AudioPlayer.clip = MenuSelect;
    }
    
    public void PointerEnter()
    {
        transform.localScale = new Vector3(XScale * 1.2f,YScale * 1.2f, transform.localScale.z);
        // Stopping first makes the clip restart from its beginning when the pointer re-enters
        // during playback.
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }

    public void PointerExit()
    {
        transform.localScale = new Vector3(XScale ,YScale, transform.localScale.z);
    }
}
