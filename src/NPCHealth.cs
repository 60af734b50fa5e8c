using UnityEngine;

public class NPCHealth : MonoBehaviour
{
    public GameObject rootParent;

    private float impactThreshold = 20.0f;

    GameObject bloodPrefab;


    private void OnEnable()
    {
        // Find the root parent that holds the ragdoll
        rootParent = GetComponentInParent<CharacterRagdollProporties>().gameObject;

        // Reference to your prefab
        bloodPrefab = Resources.Load<GameObject>("FX_BloodSplatter");

        if (bloodPrefab == null)
        {
            Debug.LogError("Prefab not found in Resources folder!");
        }
        else
        {
            Debug.Log("Prefab loaded successfully!");
        }
    }


    private void OnCollisionEnter(Collision collision)
    {
        // Check if the collision has an impact above the threshold
        if (collision.relativeVelocity.magnitude >= impactThreshold)
        {
            print("Player should die.");
            //Spawn the blood splatter
            Instantiate(bloodPrefab, transform, true);
        }
    }
}
