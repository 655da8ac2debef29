/*
 * Spins its object about the Y axis at speed degrees per second.
 */
using UnityEngine;

public class ActRotatorExample : MonoBehaviour
{
    [Range(1.0f, 100.0f)]
    public float speed = 5;

    void Update()
    {
        transform.Rotate(0.0f, speed * Time.deltaTime, 0.0f);
    }
}
