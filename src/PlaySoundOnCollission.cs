/*
 * Plays an FMOD one-shot attached to this object when a collision's relative speed reaches
 * minimumForce, so the threshold is a speed.
 */
using UnityEngine;
using FMODUnity;

public class PlaySoundOnCollission : MonoBehaviour
{
    [SerializeField]
    private EventReference soundEvent;
    [SerializeField]
    private float minimumForce;

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.relativeVelocity.magnitude >= minimumForce)
        {
            RuntimeManager.PlayOneShotAttached(soundEvent, gameObject);
        }
    }

}
