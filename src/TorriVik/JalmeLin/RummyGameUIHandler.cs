/*
 * Hosts the in-game rummy table. `ShowMe` marks the player as in game, pauses the periodic
 * player-data fetch and switches to landscape. `HideMe` fetches data again, restores portrait and
 * closes the score and declare panels. The back action first closes the discard view and otherwise
 * asks to exit only when the exit button is interactable.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

using UnityEngine.UI;
using SimpleJSON;
using TMPro;


namespace TorriVik.JalmeLin {
    public class RummyGameUIHandler : UIHandler {

        public override void HideMe ()
        {
            SingletonMonoBehaviour<GameController>.Instance.FetchPlayerData();
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            this.gameObject.SetActive(false);

            // Refreshes the read-only data as well, passing an empty key list and an error
            // callback that does nothing.
            SingletonMonoBehaviour<PlayFabManager>.Instance.FetchPlayerReadOnlyData(new List<string>(), new Action<PlayFabControllerError>((PlayFabControllerError error) => {}));
            Screen.orientation = ScreenOrientation.Portrait;

            GameHUD.instance.scorePannel.SetActive(false);
            GameHUD.instance.declarePannel.SetActive(false);
        }

        public override void OnBack ()
        {
            if (GameHUD.instance.discarddata.gameObject.activeSelf) {
                GameHUD.instance.discarddata.gameObject.SetActive (false);
            } else if (GameHUD.instance.exitButton.interactable) {
                ExitGame ( );
            }
        }

        public override void ShowMe ()
        {
            SingletonMonoBehaviour<GameController>.Instance.isInGame = true;
            SingletonMonoBehaviour<GameController>.Instance.StopFetchPlayerData ( );
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reconnection takes priority over the exit permission. A reconnecting player gets the
        /// retry message even if exit is allowed, and the confirm dialog runs `GameHUD.ExitGame`
        /// only on "Yes". With exit not allowed and no reconnection, the buy-in-locked message is
        /// shown.
        /// </summary>
        public void ExitGame () {
            if (GameHUD.instance.isAllowExit && !SingletonMonoBehaviour<GameController>.Instance.isAttemptingToReconnect) {

                SingletonMonoBehaviour<GameController>.Instance.confirmWindow.ShowMessageWithAction("Are you sure you want to exit?", GameHUD.instance.ExitGame, null, "EXIT LOBBY", "", "Yes", "No");
               
            }
            else if (SingletonMonoBehaviour<GameController>.Instance.isAttemptingToReconnect) {

                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Trying to reconnect with server, try again", "ALERT", "#FFFFFF", 0f );
            } else {
                SingletonMonoBehaviour<GameController>.Instance.alertWindow.ShowMessage("Unfortunately you cannot exit the table as your buy-in amount has been locked for this round.", "ALERT", "#FFFFFF", 0 );
            }

            
            
        }
      


    }
}
