/*
 * Switches a character from animation to a physics ragdoll and can pin it to a moving transform.
 * ActivateRagdoll makes the rigidbodies non-kinematic and disables the animator. AttachRagdollTo
 * starts UpdateGrabbing on a 0.02 s repeat, copying the target's pose onto GrabbedRigidbody and
 * this object. UnAttachRagdoll stops that repeat and can add a point to the ScoreManager found by
 * tag in Start.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class CharacterRagdollProporties : MonoBehaviour
{
    public Transform AttachTo;
    public Transform GrabbedRigidbody;

    public Rigidbody[] rigidbodies;

    public Animator CharacterAnimator;
    public bool IsRagdollEnabled;
    public bool IsRagdollOnInStart;

    private GameObject scoreManager;

    void Start()
    {
      if (!CharacterAnimator)
      {
        CharacterAnimator = this.GetComponent<Animator>();
      }

      scoreManager = GameObject.FindGameObjectWithTag("ScoreManager");

      if (IsRagdollOnInStart)
      {
        ActivateRagdoll();
      }
    }

    //Use this method to toggle ragdoll to true always!
    public void ActivateRagdoll()
    {
      //Activate all rigidbodies to be affected by gravity and physics.
      //Disable animator. We want our ragdoll to flow trough forces.
      for(int i = 0; i < rigidbodies.Length; i++)
      {
        rigidbodies[i].isKinematic = false;
        rigidbodies[i].WakeUp();
      }

      CharacterAnimator.enabled = false;
      if(AttachTo)
      {
        AttachRagdollTo(AttachTo);
      }
    }

    public void AttachRagdollTo(Transform attachTo)
    {
      AttachTo = attachTo;
      // Runs immediately, then every 0.02 seconds until UnAttachRagdoll cancels it.
      InvokeRepeating("UpdateGrabbing",0f,0.02f);
    }

    public void UnAttachRagdoll(bool countScore = true)
    {
      // With no arguments this stops every pending Invoke on this component; the physics stay
      // active, so the body simply falls free.
      CancelInvoke();
      if (countScore)
      {
        // Relies on Start having found an object tagged "ScoreManager".
        scoreManager.GetComponent<ScoreManager>().currentScore += 1;
      }
        
    }

    void UpdateGrabbing() {
      // Both the grabbed bone and the root follow the target, so the whole body travels with the
      // hand.
      GrabbedRigidbody.position = AttachTo.position;
      GrabbedRigidbody.rotation = AttachTo.rotation;
      this.gameObject.transform.position = AttachTo.position;
      this.gameObject.transform.rotation = AttachTo.rotation;
    }
}
