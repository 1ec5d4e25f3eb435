/*
 * Keeps four car models hidden until SelectRandomCar is called. Each call hides all four, resets
 * their woosh audio and shows exactly one.
 */
using UnityEngine;

public class RandomCarScript : MonoBehaviour
{
    public GameObject car1;
    public GameObject car2;
    public GameObject car3;
    public GameObject car4;


    bool audioInited = false;

	public void OnEnable()
	{
        car1.SetActive(false);
        car2.SetActive(false);
        car3.SetActive(false);
        car4.SetActive(false);
    }

	public void SelectRandomCar()
    {
        car1.SetActive(false);
        car2.SetActive(false);
        car3.SetActive(false);
        car4.SetActive(false);

        // Each car needs a CarWooshSFX component; the reset happens after hiding and before the
        // chosen car is shown.
        car1.GetComponent<CarWooshSFX>().ResetAudio();
        car2.GetComponent<CarWooshSFX>().ResetAudio();
        car3.GetComponent<CarWooshSFX>().ResetAudio();
        car4.GetComponent<CarWooshSFX>().ResetAudio();

        // Integer Random.Range excludes 40, giving 1..39: car1 takes 1-10, car2 11-20, car3 21-30
        // and car4 31-39, so car4 is chosen 9 times in 39.
        int rnd = Random.Range(1, 40);

        if(rnd > 0 && rnd <= 10)
		{
            car1.SetActive(true);
        }

        if(rnd > 10 && rnd <= 20)
        {
            car2.SetActive(true);
        }

        if (rnd > 20 && rnd <= 30)
        {
            car3.SetActive(true);
        }

        if (rnd > 30)
        {
            car4.SetActive(true);
        }
    }

    void Update()
    {
        
    }
}
