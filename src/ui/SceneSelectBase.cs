/*
 * A scene-selection dialogue. On Start it reads the StartGameParams passed in as primaryParams and
 * builds a gameplay description from the game mode and type. It then asks every scene button to
 * lock or unlock itself against a progress number chosen by game type. A click on an unlocked
 * button writes the chosen scene into the same params, runs the primary action and closes the
 * dialogue. For online games a loading dialogue is requested first.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System;
using lanvarex.utilities;
using lanvarex.player;
using lanvarex.input;
using lanvarex.communication;
using UnityEngine;

namespace lanvarex.ui
{
    public class SceneSelectBase : DialogueBase
    {
        /// <summary>
        /// Assigned in the editor; each button receives the same progress number and description.
        /// </summary>
        public List<SceneSelectButton> sceneButtons;
        private string gameplayDescription;

        public SceneSelectBase()
        {
        }

        // Use this for initialization
        private void Start()
        {
            StartGameParams startGameParams = primaryParams as StartGameParams;
            switch (startGameParams.ModeOfGame)
            {
                case GameMode.QuickMatch:
                    gameplayDescription = "First to score 11 wins, 3 inning maximum with \"sudden death\" in a tie scenario.";
                    break;
                case GameMode.Standard:
                    gameplayDescription = "Classic game play; first to score 21 wins, no inning limit.";
                    break;
            }
            switch (startGameParams.TypeOfGame)
            {
                // Pass-and-play passes 10 as the win count, so every button whose WinsToUnlock is
                // 10 or less opens.
                case GameType.PassAndPlay:
                    gameplayDescription += " Pass the device between two players.";
                    UnlockScenes(10, gameplayDescription);
                    break;
                case GameType.SinglePlayer:
                    // Single player also labels each button with its AI difficulty.
                    UnlockScenes(RALRIROCore.GamesWon, gameplayDescription);
                    SetDifficultyLabel();
                    break;
                case GameType.Online:
                case GameType.OnlineFacebook:
                    UnlockScenes(PlayFabAccount.Wins, gameplayDescription);
                    break;
                case GameType.TimeAttack:
                    // Time attack replaces the mode text entirely and compares against the stored
                    // high score instead of wins.
                    gameplayDescription = "Rack up points before you run out of time and bags, each hole-in earns extra time.";
                    UnlockScenes(RALRIROCore.TimeAttackHighScore, gameplayDescription, true);
                    break;
            }
        }
        void SetDifficultyLabel()
        {
            foreach (SceneSelectButton button in sceneButtons)
            {
                button.SetSecondaryLabelForAI();
            }
        }
        void UnlockScenes(int won, string gameplayDescription, bool isTimeAttack = false)
        {
            foreach (SceneSelectButton button in sceneButtons)
            {
                button.UpdateSceneLock(won, gameplayDescription, isTimeAttack);
            }
        }

        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            // Clicks on locked buttons are ignored, so the dialogue stays open.
            if (!button.GetComponent<SceneSelectButton>().Unlocked)
            {
                return;
            }
            StartGameParams startGameParams = primaryParams as StartGameParams;
            switch (startGameParams.TypeOfGame)
            {
                case GameType.Online:
                case GameType.OnlineFacebook:

                    // Online games request a loading dialogue before the start action runs; the
                    // null dialogue request at the end still follows it.
                    uiManager.DialogueRequest(new DialogueRequest { Type = DialogueType.Loading, Title = "Connect Screen", Summary = "Connecting To Server..." });

                    break;
            }
            switch (buttonId)
            {
                case MenuButtonId.Scene_BackyardBBQ:
                    startGameParams.Scene = SceneName.BackyardBBQ;
                    primaryParams = startGameParams;
                    uiManager.PerformAction(primaryAction, primaryParams);
                    break;
                case MenuButtonId.Scene_TailGate:
                    startGameParams.Scene = SceneName.TailGate;
                    primaryParams = startGameParams;
                    uiManager.PerformAction(primaryAction, primaryParams);
                    break;
                case MenuButtonId.Scene_Beach:
                    startGameParams.Scene = SceneName.Beach;
                    primaryParams = startGameParams;
                    uiManager.PerformAction(primaryAction, primaryParams);
                    break;
            }
            // Reached for any unlocked button, including ids with no scene case, which close the
            // dialogue without starting a game.
            uiManager.DialogueRequest(null);
        }
    }
}
