/*
 * Hides its own object ten seconds after it starts; these are scaled game seconds.
 */
using System.Collections;
using UnityEngine;

public class TutorialTimer : MonoBehaviour
{
  private IEnumerator Start()
  {
    yield return new WaitForSeconds(10);
    gameObject.SetActive(false);
  }
}
