/*
 * Sets an FMOD parameter on the music emitter in two stages: to 1 in OnPressureTimeStarted and to
 * 2 in OnTimeUp.
 */
using UnityEngine;

public class MusicSpeedController : MonoBehaviour
{
    [SerializeField]
    private FMODUnity.StudioEventEmitter _emitter;

    [SerializeField]
    private string _parameter = "Sped_Up";

    public void OnPressureTimeStarted()
    {
        Debug.Log("pump up the pressure!");

        _emitter.EventInstance.setParameterByName(_parameter, 1F);
    }

    public void OnTimeUp()
    {
        Debug.Log("time is up!");

        _emitter.EventInstance.setParameterByName(_parameter, 2F);
    }
}
