/*
 * Switches a list of RectTransforms between stored portrait and landscape anchor layouts. A
 * coroutine started in Awake polls Screen.orientation every half second and calls
 * ChangeOrientation only when the screen's orientation family differs from the cached Orientation,
 * which is kept as either Portrait or LandscapeLeft. The stored layouts are captured in the editor
 * from the targets' current anchors through the Set Portrait and Set Landscape context menu items.
 * The NaughtyAttributes inspector buttons reapply the stored layouts and also set fixed values on
 * ScrollTransactionHistory. isPortrait reports the layout most recently chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.UI;

[System.Serializable]
public class RectData
{
    public string PanelName;
    public RectTransform TargetTransform;
    [System.Serializable]
    public class OrientData
    {
        public Vector2 TargetAnchorPos;
        public Vector2 TargetAnchorMin;
        public Vector2 TargetAnchorMax;
    }
    public OrientData LandscapeData;
    public OrientData PortraitData;
}

public class OrientationManager : MonoBehaviour
{
    public List<RectData> TransformsData;
    /// <summary>
    /// Cached orientation family, stored only as Portrait or LandscapeLeft, each standing for its
    /// whole family. Its default starting value is neither of these, so the first poll applies a
    /// layout.
    /// </summary>
    ScreenOrientation Orientation;
    public static OrientationManager Instance;
    public bool isPortrait ;
    [Header("")]
    public RectTransform ScrollTransactionHistory;

    private void Awake()
    {
        Instance = this;
        StartCoroutine(ScreenOrientationCheck());

    }

    /// <summary>
    /// Example: turning from LandscapeRight to LandscapeLeft leaves Orientation at LandscapeLeft,
    /// so no relayout happens; turning to PortraitUpsideDown differs from LandscapeLeft and
    /// triggers one. Orientation values outside both families change nothing. Because it is started
    /// only in Awake, deactivating the GameObject stops the polling and re-enabling does not
    /// restart it.
    /// </summary>
    IEnumerator ScreenOrientationCheck()
    {
        while (true)
        {
            if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                if (Orientation != ScreenOrientation.Portrait)
                    ChangeOrientation();
            }

            if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                if (Orientation != ScreenOrientation.LandscapeLeft)
                    ChangeOrientation();
            }

            yield return new WaitForSeconds(0.5f);
        }

    }

    #region ORIENTATION MANAGEMNET
    [Button("Change Positions")]
    public void ChangeOrientation()
    {
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            isPortrait = true;
            Orientation = ScreenOrientation.Portrait;
            foreach (RectData rectData in TransformsData)
            {
                rectData.TargetTransform.anchorMin = rectData.PortraitData.TargetAnchorMin;
                rectData.TargetTransform.anchorMax = rectData.PortraitData.TargetAnchorMax;
                rectData.TargetTransform.anchoredPosition = rectData.PortraitData.TargetAnchorPos;
            }

        }
        else if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            isPortrait = false;
            Orientation = ScreenOrientation.LandscapeLeft;
            foreach (RectData rectData in TransformsData)
            {
                rectData.TargetTransform.anchorMin = rectData.LandscapeData.TargetAnchorMin;
                rectData.TargetTransform.anchorMax = rectData.LandscapeData.TargetAnchorMax;
                rectData.TargetTransform.anchoredPosition = rectData.LandscapeData.TargetAnchorPos;
            }

        }
    }

    [ContextMenu("Set Portrait")]
    void SetOeriantaionPortraitvalues()
    {
        isPortrait = true;
        foreach (RectData rectData in TransformsData)
        {
            if (rectData.TargetTransform.gameObject.activeInHierarchy)
            {
                rectData.PortraitData.TargetAnchorMin = rectData.TargetTransform.anchorMin;
                rectData.PortraitData.TargetAnchorMax = rectData.TargetTransform.anchorMax;
                rectData.PortraitData.TargetAnchorPos = rectData.TargetTransform.anchoredPosition;
            }
        }
    }
    
    [ContextMenu("Set Landscape")]
    void SetOeriantaionLandscapevalues()
    {
      
        isPortrait = false;
        foreach (RectData rectData in TransformsData)
        {
            if (rectData.TargetTransform.gameObject.activeInHierarchy)
            {
                rectData.LandscapeData.TargetAnchorMin = rectData.TargetTransform.anchorMin;
                rectData.LandscapeData.TargetAnchorMax = rectData.TargetTransform.anchorMax;
                rectData.LandscapeData.TargetAnchorPos = rectData.TargetTransform.anchoredPosition;

            }
        }
    }
    [Button("Reset Portrait Values")]
    void ResetOeriantaionPortraitvalues()
    {
        isPortrait = true;
        // A Vector3 is accepted here because it converts implicitly to Vector2, which drops z.
        ScrollTransactionHistory.anchoredPosition = new Vector3(0, 452, 0);
        ScrollTransactionHistory.anchorMin = new Vector2(0, 0);
        ScrollTransactionHistory.sizeDelta = new Vector2(0, 900);
        foreach (RectData rectData in TransformsData)
        {
            if (rectData.TargetTransform.gameObject.activeInHierarchy)
            {
                rectData.TargetTransform.anchorMin = rectData.PortraitData.TargetAnchorMin;
                rectData.TargetTransform.anchorMax = rectData.PortraitData.TargetAnchorMax;
                rectData.TargetTransform.anchoredPosition = rectData.PortraitData.TargetAnchorPos;
            }
        }
        
    }
    [Button("Reset Landscape Values")]
    void ResetOeriantaionLandscapevalues()
    {
        isPortrait = false;
        ScrollTransactionHistory.anchoredPosition = new Vector3(0, 1115, 0);
        ScrollTransactionHistory.anchorMin = new Vector2(0, 0);
        ScrollTransactionHistory.sizeDelta = new Vector2(0, 400);
        foreach (RectData rectData in TransformsData)
        {
            if (rectData.TargetTransform.gameObject.activeInHierarchy)
            {
                rectData.TargetTransform.anchorMin = rectData.LandscapeData.TargetAnchorMin;
                rectData.TargetTransform.anchorMax = rectData.LandscapeData.TargetAnchorMax;
                rectData.TargetTransform.anchoredPosition = rectData.LandscapeData.TargetAnchorPos;
            }
        }
    }

    [Button("Reset Portrait Values Force")]
    void ResetOeriantaionPortraitvaluesForce()
    {
        isPortrait = true;
        ScrollTransactionHistory.anchoredPosition = new Vector3(0, 452, 0);
        ScrollTransactionHistory.anchorMin = new Vector2(0, 0);
        ScrollTransactionHistory.sizeDelta = new Vector2(0, 900);
        foreach (RectData rectData in TransformsData)
        {
            rectData.TargetTransform.anchorMin = rectData.PortraitData.TargetAnchorMin;
            rectData.TargetTransform.anchorMax = rectData.PortraitData.TargetAnchorMax;
            rectData.TargetTransform.anchoredPosition = rectData.PortraitData.TargetAnchorPos;
        }
    }
    [Button("Reset Landscape Values Force")]
    void ResetOeriantaionLandscapevaluesForce()
    {
        isPortrait = false;
        ScrollTransactionHistory.anchoredPosition = new Vector3(0, 1115, 0);
        ScrollTransactionHistory.anchorMin = new Vector2(0, 0);
        ScrollTransactionHistory.sizeDelta = new Vector2(0, 400);
        foreach (RectData rectData in TransformsData)
        {
            rectData.TargetTransform.anchorMin = rectData.LandscapeData.TargetAnchorMin;
            rectData.TargetTransform.anchorMax = rectData.LandscapeData.TargetAnchorMax;
            rectData.TargetTransform.anchoredPosition = rectData.LandscapeData.TargetAnchorPos;
            
        }
        
    }

    #endregion

}
