/*
 * Burns buildings tagged "Burnable", either all at once or as a repeating random batch. Start
 * collects the list. With burnAtStart set, every building burns once and no cycle starts.
 * Otherwise StartRandomBurn burns burnCount random picks, or every building when burnCount reaches
 * the list size, then starts BurnTimer, which waits burnTimer seconds and calls StartRandomBurn
 * again, so the cycle never ends. Every building needs a BuildingBurn component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BurnManager : MonoBehaviour
{
    public bool burnAtStart = false;
    private bool isBurning = false;
    public float burnTimer;
    public int burnCount;
    public List<GameObject> burnableBuildings;
    private List<GameObject> burningBuildings;

    private void Start()
    {
        // Gets tagged objects and sets list
        burnableBuildings = GameObject.FindGameObjectsWithTag("Burnable").ToList();

        if(burnAtStart)
        {
            for (int i = 0; i < burnableBuildings.Count; i++)
            {
                burnableBuildings[i].GetComponent<BuildingBurn>().Burn();
            }
        }
        else
        {
            StartRandomBurn();
        }
        
    }

    void Update()
    {
    }

    IEnumerator BurnTimer(float time)
    {
        yield return new WaitForSeconds(time);
        StartRandomBurn();
    }

    private void StartRandomBurn()
    {
        if(burnCount < burnableBuildings.Count)
        {
            
            for (int i = 0; i < burnCount; i++)
            {
                // The int overload of Random.Range excludes the maximum, so the index stays in
                // 0..Count-1; the same building can be drawn twice, so fewer distinct buildings
                // may burn.
                int randomNumber = Random.Range(0, burnableBuildings.Count);
                burnableBuildings[randomNumber].GetComponent<BuildingBurn>().Burn();
            }
        }
        else if(burnCount >= burnableBuildings.Count)
        {
            for (int i = 0; i < burnableBuildings.Count; i++)
            {
                burnableBuildings[i].GetComponent<BuildingBurn>().Burn();
            }
        }
        
        // Schedules the next batch, closing the loop with BurnTimer.
        StartCoroutine(BurnTimer(burnTimer));
    }
}
