using UnityEngine;

public class BuildingBurn : MonoBehaviour
{
    // The building's fire, inactive in the scene until the building burns.
    public GameObject fire;

    public void Burn()
    {
        fire.SetActive(true);
    }
}
