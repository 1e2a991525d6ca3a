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
    Material invertedMaterial, invertedFrom;

    /// <summary>
    /// The inverted copy is made again only when the base material changes, and the old copy is
    /// destroyed, so rebuilds do not leave materials behind.
    /// </summary>
    public override Material materialForRendering
    {
        get
        {
            Material baseMaterial = base.materialForRendering;
            if (invertedMaterial == null || invertedFrom != baseMaterial)
            {
                if (invertedMaterial != null)
                    Destroy(invertedMaterial);
                invertedFrom = baseMaterial;
                invertedMaterial = new Material(baseMaterial);
                invertedMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return invertedMaterial;
        }
    }
}
