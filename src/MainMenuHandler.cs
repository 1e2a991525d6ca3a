/*
 * Main menu screen that toggles its own GameObject and slides a game-option panel between
 * gameOptionStart and gameOptionEnd through CommonFunctions.Instance.Transform_Object with a 0.5
 * duration. Hiding runs the slide in reverse and turns the panel off only after the same delay.
 */
using TorriVik;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuHandler : UIHandler
{
    public Transform GameOption;
    public TextMeshProUGUI GameOptionText;
    
    public Vector2 gameOptionStart;
    public Vector2 gameOptionEnd;

    public override void HideMe()
    {
        this.gameObject.SetActive(false);
    }

    public override void OnBack()
    {
        
    }

    public override void ShowMe()
    {
        this.gameObject.SetActive(true);
        
    }

    public void ShowGameSelectPannel()
    {
        // The panel must be active before the slide starts so the movement is visible.
        GameOption.gameObject.SetActive(true);
        CommonFunctions.Instance.Transform_Object(gameOptionStart, gameOptionEnd, GameOption, 0.5f);
    }
    public void HideGameSelectPannel()
    {
        CommonFunctions.Instance.Transform_Object(gameOptionEnd, gameOptionStart, GameOption, 0.5f);
        // The delay matches the 0.5 slide, so the panel stays visible while it moves back. The
        // string must match CoseGameSelectPannel exactly.
        Invoke("CoseGameSelectPannel", 0.5f);
    }

    public void CoseGameSelectPannel()
    {
        GameOption.gameObject.SetActive(false);
    }


}
