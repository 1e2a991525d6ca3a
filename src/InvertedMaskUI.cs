using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extended implementation of UI.Image that sets the StencilComp property 
/// of the UI-Default material to NotEqual instead of Equal, yielding the 
/// inverse masking
/// </summary>
[System.Serializable]
public class InvertedMaskUI : Image
{
    public override Material materialForRendering
    {
        get
        {
            Material material = new Material(base.materialForRendering);
            material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return material;
        }
    }
}
