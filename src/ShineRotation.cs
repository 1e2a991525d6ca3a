/*
 * Spins ST clockwise around Z at speed full turns per second, stepping each physics tick.
 */
using UnityEngine;

public class ShineRotation : MonoBehaviour
{
    public Transform ST;
    public int speed = 5;
    void Start()
    {  
    }

    void FixedUpdate()
    {
        ST.Rotate(new Vector3(0f, 0f, -360) * speed * Time.fixedDeltaTime);
    }

}
