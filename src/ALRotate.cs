/*
 * Spins its object independently of frame rate, advancing an angle by 90 degrees per second.
 */
using UnityEngine;

public class ALRotate : MonoBehaviour
{

    private float angle = 0.0f;

    void Update()
    {
        angle += Time.deltaTime * 90.0f;
        transform.localRotation = Quaternion.Euler(angle, -angle, angle / 2.0f);
    }
}
