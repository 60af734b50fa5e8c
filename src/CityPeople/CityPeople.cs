/*
 * When enabled, starts a random clip from the Animator's controller at a random point, then
 * switches to another random clip every 15 to 20 seconds until disabled.
 */
using UnityEngine;
using System.Collections;

namespace CityPeople{
public class CityPeople : MonoBehaviour {

	AnimationClip[] myClips;
    Animator animator;

	void OnEnable()
	{
        animator = GetComponent<Animator>();

        if (animator != null)
        {
            myClips = animator.runtimeAnimatorController.animationClips;
            PlayAnyClip();

            StartCoroutine(ShuffleClips());
        }
	}

    void PlayAnyClip()
    {
        AnimationClip clip = myClips[Random.Range(0, myClips.Length)];

        // One-second cross-fade into the state named after the clip, starting a random number of
        // seconds into it.
        animator.CrossFadeInFixedTime(clip.name, 1, -1, Random.value * clip.length);
    }

    IEnumerator ShuffleClips()
    {
        while (true)
        {
            yield return new WaitForSeconds(15 + Random.value * 5);
            PlayAnyClip();
        }
    }
}
}
