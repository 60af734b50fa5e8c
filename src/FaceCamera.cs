/*
 * Every frame copies the main camera's rotation, so this object always faces the same way as the
 * camera.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
    void Update()
    {
        transform.rotation = Camera.main.transform.rotation;
    }
}
