/*
 * Spawns cars in three lanes on separate repeating timers for a limited run time, then fires a
 * scene trigger. When a lane's time passes, its RandomCarScript shows one car model and its
 * animator is triggered. The next spawn is then scheduled 2-3 s later, plus 2 s if it lands too
 * near another lane. Start staggers the first times and sets the end time. Update checks the end
 * condition before each spawn, and ResetEmitterTime extends the run from the current time.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarEmitterScript : MonoBehaviour
{
    private float waitTime = 3.0f;
    /// <summary>
    /// Seconds of spawning, counted from Start or from the last ResetEmitterTime call.
    /// </summary>
    private float emitterRunTime = 35f;
    private bool car1AnimationEnd = true;
    private bool car2AnimationEnd = true;
    private bool car3AnimationEnd = true;
    private bool car1Disabled = true;
    private bool car2Disabled = true;
    private bool car3Disabled = true;

    public Animator animator1;
    public Animator animator2;
    public Animator animator3;
    public Animator SceneAnimator;
    public RandomCarScript RandomCarScript1;
    public RandomCarScript RandomCarScript2;
    public RandomCarScript RandomCarScript3;
    private float LeftEmiterTime;
    private float CenterEmiterTime;
    private float RightEmiterTime;
    private float emitterEndTime;
    private bool endAnimationTriggered;

    public List<AudioSource> AudioSource;

    void Start()
    {
        RandomizeCarsTime();

        emitterEndTime = Time.time + emitterRunTime;

        if (AudioSource != null)
        {
            UpdateAudioSources();
        }
    }
    void RandomizeCarsTime()
    {
        // Picks which lane goes first. Random.Range with ints excludes the maximum, giving 1..29.
        int random_order = Random.Range(1, 30);

        // Each branch gives one lane a 1-2 s start and delays the others by 3 and 5 s more. Here
        // left fires at 1-2 s, center at 4-5 s and right at 6-7 s.
        if (random_order > 0 && random_order <= 10)
        {
            LeftEmiterTime = Time.time + Random.Range(1f, 2f);
            CenterEmiterTime = Time.time + 3f + Random.Range(1f, 2f);
            RightEmiterTime = Time.time + 5f + Random.Range(1f, 2f);
        }

        if (random_order > 10 && random_order <= 20)
        {
            LeftEmiterTime = Time.time + 3f + Random.Range(1f, 2f);
            CenterEmiterTime = Time.time + Random.Range(1f, 2f);
            RightEmiterTime = Time.time + 5f + Random.Range(1f, 2f);
        }

        // In this branch the right lane goes first, anywhere in 1-5 s, so it can still land close
        // to the left lane's 4-5 s.
        if (random_order > 20)
        {
            LeftEmiterTime = Time.time + 3f + Random.Range(1f, 2f);
            CenterEmiterTime = Time.time + 5f + Random.Range(1f, 2f);
            RightEmiterTime = Time.time + Random.Range(1f, 5f);
        }
    }
    
    /// <summary>
    /// Makes every listed source fully 3D, with distance rolloff between 5 and 100 units.
    /// </summary>
    private void UpdateAudioSources()
	{
        foreach(AudioSource item in AudioSource)
		{
            item.minDistance = 5f;
            item.maxDistance = 100f;
            item.spatialBlend = 1f;
        }
	}

    void Update()
    {
        // Once the scene trigger has fired, Update does nothing further.
        if(endAnimationTriggered)
		{
            return;
		}

        // A lane counts as finished while its animator is playing its idle clip; this is read
        // fresh each frame before the spawn checks use it.
        car1AnimationEnd = GetCurrentAnimationEnded(animator1, "car_anim_01_idle");
        car2AnimationEnd = GetCurrentAnimationEnded(animator2, "car_anim_02_idle");
        car3AnimationEnd = GetCurrentAnimationEnded(animator3, "car_anim_03_idle");

        // The car*Disabled flags start true and are never cleared, so this fires as soon as
        // emitterEndTime passes.
        if (Time.time > emitterEndTime && car1Disabled && car2Disabled && car3Disabled && endAnimationTriggered == false)
        {
            endAnimationTriggered = true;
            SceneAnimator.SetTrigger("MainCarTrigger");
        }

        if (Time.time > LeftEmiterTime)
        {
            // Past the end time, a lane reaching its spawn time while idle deactivates this whole
            // GameObject and returns, so the later lanes are not checked that frame and Update
            // stops until reactivation.
            if(Time.time > emitterEndTime && car1AnimationEnd == true)
            {
                this.gameObject.SetActive(false);
                car1Disabled = true;
                return;
            }

            LeftEmiterTime = Time.time + 1f + Random.Range(1f, 2f);
            // The new time is compared with the other two lanes' pending times to keep spawns
            // apart.
            LeftEmiterTime += AddGapTime(LeftEmiterTime, CenterEmiterTime, RightEmiterTime);
            RandomCarScript1.SelectRandomCar();

            animator1.SetTrigger("Trigger");
        }

        if (Time.time > CenterEmiterTime)
        {
            if (Time.time > emitterEndTime && car2AnimationEnd == true)
            {
                this.gameObject.SetActive(false);
                car2Disabled = true;
                return;
            }

            CenterEmiterTime = Time.time + 1f + Random.Range(1f, 2f);
            CenterEmiterTime += AddGapTime(CenterEmiterTime, LeftEmiterTime, RightEmiterTime);
            RandomCarScript2.SelectRandomCar();
            animator2.SetTrigger("Trigger");
        }

        if (Time.time > RightEmiterTime)
        {
            if (Time.time > emitterEndTime && car3AnimationEnd == true)
            {
                this.gameObject.SetActive(false);
                car3Disabled = true;
                return;
            }

            RightEmiterTime = Time.time + 1f + Random.Range(1f, 2f);
            RightEmiterTime += AddGapTime(RightEmiterTime, CenterEmiterTime, LeftEmiterTime);
            RandomCarScript3.SelectRandomCar();
            animator3.SetTrigger("Trigger");
        }
    }

    private bool GetCurrentAnimationEnded(Animator animator, string animName)
    {
        // Reads the first clip on layer 0; indexing [0] needs that layer to be playing a clip.
        return animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == animName;
    }

    /// <summary>
    /// Adds 2 s when whichever other lane is nearer lies within 2 s. E.g. candidate 10.0 with
    /// others at 11.5 and 14: the nearer gap of 1.5 is under 2, so the result becomes 12.0. The
    /// pushed time is not checked again.
    /// </summary>
    private float AddGapTime(float currentEmiterTime, float otherEmiterTime1, float otherEmiterTime2)
    {
        float diff1 = Mathf.Abs(currentEmiterTime - otherEmiterTime1);
        float diff2 = Mathf.Abs(currentEmiterTime - otherEmiterTime2);

        if(diff1 < diff2)
        {
            if(diff1 < 2f)
            {
                return 2f;
            }
        }
        else if(diff2 < 2f)
        {
            return 2f;
        }

        return 0f;
    }

	/// <summary>
	/// Only the end time moves; pending lane timers keep their values.
	/// </summary>
	internal void ResetEmitterTime()
	{
        emitterEndTime = Time.time + emitterRunTime;
    }
}
