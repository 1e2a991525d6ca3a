using System;
using System.IO;
using Host;
using PlayFab;
using TorriVik.JalmeLin;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Starts the scene as the program does, on a fresh data folder and a fresh backend, and runs typed actions,
    // returning what the program printed meanwhile.
    public static class TestHost
    {
        static readonly StringWriter output = new StringWriter();

        public static void Start(bool freshData = true)
        {
            if (freshData)
            {
                Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
                PlayFabBackend.Reset();
            }
            else
            {
                PlayFabBackend.Unload();
            }
            Console.SetOut(output);
            output.GetStringBuilder().Clear();
            Scene.Build();
        }

        /// <summary>The player's KYC documents and bank account wait as the game uploads them; the backend's operator approves them,
        /// and the player starts the game again and logs in.</summary>
        public static void ApproveAndLoginAgain(string playFabId)
        {
            PlayFabBackend.SetUserData(playFabId, "KYCDetails", "{\"Data\":[{\"CardNumber\":\"ABCDE1234F\",\"CardType\":0,\"CardStatus\":1},"
                + "{\"CardNumber\":\"234567890123\",\"CardType\":1,\"CardStatus\":1}]}", true);
            PlayFabBackend.SetUserData(playFabId, "BankDetails", "{\"Data\":[{\"AccName\":\"RAVI KUMAR\",\"AccNumber\":\"123456789012\","
                + "\"IfscCode\":\"EXBK0000001\",\"BankName\":\"Example Bank\",\"IsDefault\":1,\"BankStatus\":false}]}", true);
            PlayFabBackend.ApproveKyc(playFabId);
            PlayFabBackend.ApproveBank(playFabId);
            Start(freshData: false);
            Run("call LoginHandler.OnGuestLoginBtnClicked", "wait 5");
        }

        /// <summary>Starts the program and seats the guest (sit), then runs until the guest's turn (myTurn) in the first deal. A bot can
        /// win the first deal with its first draw, before the guest's first turn; the guest then sits down again.</summary>
        public static string SitUntilFirstTurn(Func<string> sit, Func<bool> myTurn, float seconds)
        {
            for (int tries = 1; ; tries++)
            {
                Start();
                string output = sit();
                Assert.True(Engine.RunUntil(() => GameManager.instance && (GameManager.instance.gameState.currentDeal > 1 || myTurn()), seconds));
                if (GameManager.instance.gameState.currentDeal == 1 || tries == 3) return output;
            }
        }

        /// <summary>Runs each action line as typed on the host's standard input; returns the output since the last call.</summary>
        public static string Run(params string[] lines)
        {
            foreach (string line in lines) Commands.Execute(line);
            string text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }
}
