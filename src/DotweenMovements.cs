/*
 * Drives DOTween animations for main-menu objects assigned in the Inspector: looping shine sweeps
 * started in Start, settings-icon spins, shakes and a timed loading bar. The methods are public so
 * UI events can call them, and they keep no state of their own beyond the assigned references.
 */
using DG.Tweening;
using UnityEngine;

public class DotweenMovements : MonoBehaviour
{
    [Header("MainMenu")]
    #region MainMenu
    public GameObject settingsIcon;
    [Header("MainMenu")]
    public GameObject mainMenuTopLogo;
    [Header("MainMenu")]
    public GameObject mainMenuBottomBar;
    [Header("MainMenu")]
    public GameObject mainmenuGameModeBg;
    [Header("MainMenu")]
    public GameObject mainMenuPlayerName;
    [Header("MainMenu")]
    public GameObject mainMenuCoins;
    [Header("MainMenu")]
    public GameObject loadingScreen;
    [Header("MainMenu")]
    public GameObject mainMenuGoldContainer;
    [Header("MainMenu")]
    public GameObject mainMenuChipContainer;
    [Header("MainMenu")]
    public GameObject mainMenuexitBtn;
    [Header("MainMenu")]
    public GameObject mainMenuInfoBtn;

    public RectTransform loadingBar;

    public RectTransform mainMenuDealRummyMode;
    public RectTransform mainMenuPointrummyMode;
    public RectTransform mainMenuPoolRummyMode;

    public RectTransform mainMenuGameModeImage;
    public RectTransform mainMenuTopLogoImg;
#endregion

    [Header("MainMenuShines")]
    public RectTransform pointRummyShine, dealRummyShine, poolRummyShine, goldAmountShine;

    /// <summary>
    /// Starts four endless shine sweeps with different end X positions and start delays, so they do
    /// not move in step.
    /// </summary>
    public void Start()
    {
        GamemodeShines(dealRummyShine,560f,2f);
        GamemodeShines(pointRummyShine, 470f,3f);
        GamemodeShines(poolRummyShine, 450f,3f);
        GamemodeShines(goldAmountShine, 55f, 1.5f);
    }

#region MainMeenuTween
    public void OnClickSettingsButton()
    {
        // With FastBeyond360, a 360-degree target spins a full turn; the default mode would treat
        // it as no rotation.
        settingsIcon.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360);
    }

    public void OnClickSettingsCloseMainMenu()
    {
        settingsIcon.transform.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360);
    }

    public void OnClickShake(GameObject target)
    {
        // Stores the start position so the object can be moved back after the shake, which can end
        // away from where it started.
        Vector3 startPos = target.transform.localPosition;   
		target.transform.DOShakePosition(1f,20f).OnComplete(() =>
		{
			target.transform.DOLocalMove(startPos, 0.1f);
		});	
    }

    public void MildShake(GameObject target)
    {
        target.transform.DOShakePosition(0.5f, 30f);
    }
		
	public void OnClickGameMode()
	{
		// Grows the bar to 1200 wide over 2 seconds, snapping to whole values. It then hides the
		// screen and shrinks the bar back to 130 while it is hidden, ready for the next show.
		loadingScreen.gameObject.SetActive(true);		
		loadingBar.DOSizeDelta(new Vector2(1200, 65), 2, true).OnComplete(()=>{
		    loadingScreen.gameObject.SetActive(false);
		   loadingBar.DOSizeDelta(new Vector2(130, 65), 2);
	       });		
	}
	
	public void GamemodeShines (RectTransform target,float endPosition, float delay=0f)
	{
        // SetLoops(-1) restarts the linear 3-second slide forever; the delay only offsets when it
        // first begins.
        target.DOLocalMoveX(endPosition, 3f).SetEase(Ease.Linear).SetLoops(-1).SetDelay(delay);
	}
	
	public void LogoShineMoves(RectTransform target, float endPosition, float delay=0f)
	{
        target.DOLocalMoveY(endPosition, 3f).SetEase(Ease.Linear).SetLoops(-1).SetDelay(delay);
    }
#endregion   
}
