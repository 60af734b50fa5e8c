/*
 * Lets the hero pick up NPCs by touching them, one per hand, and drop them in a save area.
 * OnTriggerEnter fills the right slot first, then the left, turning each NPC into a ragdoll pinned
 * to that hand. Touching a save area calls LetGoOfNPC, which releases both slots and scores each
 * NPC. It also clears canHeroGrab for two seconds, so new grabs are ignored during that time.
 */
using UnityEngine;
using System.Collections;

public class Grabbing : MonoBehaviour
{

    public Transform RightHand;
    public Transform LeftHand;

    [Header("NPCS the player holding")]
    public string RightHandNPCName = "";
    public string LeftHandNPCName = "";

    public CharacterRagdollProporties RightHandNPCRagdollProporties;
    public CharacterRagdollProporties LeftHandNPCRagdollProporties;

    private  bool canHeroGrab = true;

    void OnTriggerEnter(Collider collidedObject)

    
    {
        // Grabbing needs the NPC's collider under an object that carries
        // CharacterRagdollProporties.
        if (collidedObject.CompareTag("NPC") && canHeroGrab)
      {
        CharacterRagdollProporties NPCRagdollProporties = collidedObject.gameObject.GetComponentInParent < CharacterRagdollProporties>();

        if (RightHandNPCName == "" && LeftHandNPCName != collidedObject.gameObject.name)
        {
          RightHandNPCName = NPCRagdollProporties.gameObject.name;
          RightHandNPCRagdollProporties = NPCRagdollProporties;
          NPCRagdollProporties.ActivateRagdoll();
          NPCRagdollProporties.AttachRagdollTo(RightHand);
        
        }
        else if (LeftHandNPCName == "" && RightHandNPCName != collidedObject.gameObject.name)
        {
          LeftHandNPCName = NPCRagdollProporties.gameObject.name;
          LeftHandNPCRagdollProporties = NPCRagdollProporties;
          NPCRagdollProporties.ActivateRagdoll();
          NPCRagdollProporties.AttachRagdollTo(LeftHand);

        }

        // When the same NPC is held twice, the left slot is cleared and it is moved back to the
        // right hand.
        if (LeftHandNPCRagdollProporties == RightHandNPCRagdollProporties)
        {
          // Only the left slot is cleared, so the NPC stays registered in the right slot.
          LeftHandNPCName = "";
          LeftHandNPCRagdollProporties = null;
          NPCRagdollProporties.ActivateRagdoll();
          NPCRagdollProporties.AttachRagdollTo(RightHand);
        }

      }
      // This check runs even while grabbing is blocked, and each entry restarts the two-second
      // block.
      if(collidedObject.CompareTag("SaveArea"))
      {
        LetGoOfNPC(true);
      }


    }

    public void LetGoOfNPC(bool countScore = true)
    {
      // Unity's bool conversion treats a destroyed component as false, so a destroyed NPC is
      // skipped.
      if (RightHandNPCRagdollProporties)
      {
        RightHandNPCRagdollProporties.UnAttachRagdoll(countScore);
        RightHandNPCRagdollProporties = null;
        RightHandNPCName = "";
      }
      if (LeftHandNPCRagdollProporties) {
        LeftHandNPCRagdollProporties.UnAttachRagdoll(countScore);
        LeftHandNPCRagdollProporties = null;
        LeftHandNPCName = "";
      }

      // Runs even when both hands were empty.
      StartCoroutine(PreventHeroFromCarryingNPCs());
    }

    private IEnumerator PreventHeroFromCarryingNPCs()
    {
      canHeroGrab = false;
      yield return new WaitForSeconds(2);
      canHeroGrab = true;
    }

}
