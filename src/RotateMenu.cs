/*
 * Spins the object each frame by _angles degrees per second.
 */
using UnityEngine;

public class RotateMenu : MonoBehaviour
{

    public Vector3 _angles;

    void Update()
    {
        transform.Rotate(_angles * Time.deltaTime);
    }
}
