/*
 * Plays one random taunt clip through a single AudioSource, moved to the caller's position, and
 * ignores further requests until a cooldown of 4 to 5 seconds has passed. PlayAttackVocal sets the
 * cooldown and PlayAttack chooses the clip, while Update clears the busy flag once the time has
 * passed.
 */
using UnityEngine;

public class AlienVocalManager : MonoBehaviour
{
    public AudioSource m_AudioSource;
    public AudioClip die_Intruder_Clip, is_the_best_Clip, pathetic_Clip, surrend_Clip, target_identified_Clip, target_eliminated_Clip, you_are_not_Clip, you_cannot_hide_Clip, human_garbage_Clip, you_must_die_Clip;

    private float waitTime;
    private bool isStillPlaying;

    void Start()
    {
        // Replaces any source assigned in the inspector with the AudioSource on this object.
        m_AudioSource = GetComponent<AudioSource>();
    }

    public void PlayAttackVocal(Vector3 position)
    {
        if (!isStillPlaying)
        {
            transform.position = new Vector3(position.x, position.y, position.z);
            // The float overload of Random.Range includes both ends, so the wait is 3 plus 1 to 2
            // seconds, 4 to 5 in all, regardless of clip length.
            waitTime = Time.time + 3.0f + Random.Range(1f, 2f);
            isStillPlaying = true;
            PlayAttack();
        }
    }


    private void PlayAttack()
    {
        // The int overload excludes its upper bound, so randNum runs from 1 to 69: six bands of
        // ten values each and 61–69 for the last clip; for example, 35 selects
        // target_identified_Clip.
        int randNum = Random.Range(1, 70);
        if (randNum > 0 && randNum <= 10)
        {
            m_AudioSource.clip = die_Intruder_Clip;
        }

        if (randNum > 10 && randNum <= 20)
        {
            m_AudioSource.clip = pathetic_Clip;
        }

        if (randNum > 20 && randNum <= 30)
        {
            m_AudioSource.clip = surrend_Clip;
        }

        if (randNum > 30 && randNum <= 40)
        {
            m_AudioSource.clip = target_identified_Clip;
        }

        if (randNum > 40 && randNum <= 50)
        {
            m_AudioSource.clip = you_are_not_Clip;
        }

        if (randNum > 50 && randNum <= 60)
        {
            m_AudioSource.clip = you_cannot_hide_Clip;
        }

        if (randNum > 60)
        {
            m_AudioSource.clip = you_must_die_Clip;
        }

        m_AudioSource.Play();
    }

    void Update()
    {
        if (Time.time > waitTime)
        {
            isStillPlaying = false;
        }
    }
}
