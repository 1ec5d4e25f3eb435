/*
 * Changes the volume of its GameObject's AudioSource every frame. With FadeOut set it drops 0.2
 * per second and keys are ignored; otherwise holding N adds 0.001 and holding M removes 0.005 per
 * frame while above 0.1.
 */
using UnityEngine;

public class MusicVolumeHandler : MonoBehaviour
{
    AudioSource musicSource;

    public bool FadeOut;

	// Use this for initialization
	void Start () {
        musicSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if(FadeOut)
        {
            musicSource.volume -= Time.deltaTime * 0.2f;
            return;
        }

        if (musicSource == null)
        {
            return;
        }

        if (Input.GetKey(KeyCode.N))
        {
            musicSource.volume += 0.001f;
        }
        if (Input.GetKey(KeyCode.M) && musicSource.volume > 0.1f)
        {
            musicSource.volume -= 0.005f;
        }
    }
}
