/*
 * Every frame sends the flying speed to an FMOD event parameter as a fraction of _topSpeed.
 */
using Unity.Mathematics;
using UnityEngine;

public class FlySoundController : MonoBehaviour
{
    [SerializeField]
    private FMODUnity.StudioEventEmitter _emitter;

    [SerializeField]
    private string _parameter = "Surge_Speed";

    [SerializeField]
    private Rigidbody _rigidbody;
    [SerializeField]
    private float _topSpeed = 15f;

    void Start()
    {
        if (_rigidbody == null)
        {
            _rigidbody = GetComponent<Rigidbody>();
        }
    }
    void Update()
    {
        // Only speed along the facing direction counts, in either sign. For example, 7.5 with
        // _topSpeed 15 gives 0.5, and anything above 15 clamps to 1.
        var speed = Mathf.Clamp01(math.abs(Vector3.Dot(_rigidbody.velocity, transform.forward)) / _topSpeed);

        _emitter.EventInstance.setParameterByName(_parameter, speed);
    }
}
