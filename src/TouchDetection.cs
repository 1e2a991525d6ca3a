/*
 * On a primary mouse click, spawns one particle effect at the pointer under the canvas and
 * destroys it half a second later. counter blocks new spawns until DestroyEffect resets it, so at
 * most one effect exists at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchDetection : MonoBehaviour
{
    public GameObject particleEffect;
    public Canvas canvas;
    private GameObject effect;
    [SerializeField] private GameObject parent;
    [SerializeField] private List<GameObject> effectsPool;
    [SerializeField] private int effectsCount;

    private GameObject obj;
    private int counter;
    private void Start()
    {
        
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && counter == 0)
        {
           
            // Input.mousePosition is in screen pixels, and parenting to canvas.transform places
            // the effect in the UI hierarchy.
            effect = Instantiate(particleEffect, Input.mousePosition, Quaternion.identity, canvas.transform);
            Invoke("DestroyEffect", 0.5f);
            counter++;
        }
    }


    public void DestroyEffect()
    {
        Destroy(effect);
        // Resetting counter re-enables spawning on the next click.
        counter = 0;
    }
}
