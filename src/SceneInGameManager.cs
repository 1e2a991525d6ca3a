/*
 * Keeps a static reference to the first instance that wakes, and passes show and hide calls on to
 * its RummyGameUIHandler.
 */
using TorriVik.JalmeLin;
using UnityEngine;

public class SceneInGameManager : MonoBehaviour
{
    public static SceneInGameManager Instance;
    public RummyGameUIHandler RummyInGame;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void ShowRummyInGame()
    {
        RummyInGame.ShowMe();
    }
    public void HideRummyInGame()
    {
        RummyInGame.HideMe();
    }
}
