/*
 * Destroys its own GameObject two seconds after Start, using Invoke with the method name.
 */
using UnityEngine;

public class audioplay : MonoBehaviour
{
    void Start()
    {
        Invoke("DestroyObject", 2f);
    }
    public void DestroyObject()
    {
        Destroy(this.gameObject);
    }
}
