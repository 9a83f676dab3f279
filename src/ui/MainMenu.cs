/*
 * Turns main-menu button clicks into requests on the UI manager. Single player, time attack,
 * online and pass-and-play become scene selections with start parameters, while Facebook and help
 * change the active menu. The online and Facebook choices do not act directly: they wrap the next
 * step in an Action and hand it to a service health check, so the UI manager decides whether and
 * when that step runs.
 */
using UnityEngine;
using Facebook.Unity;
using Facebook.Unity.Mobile.Android;
using Facebook.Unity.Mobile.IOS;
using System;
using PlayFab;
using PlayFab.ClientModels;

namespace lanvarex.ui
{
    public class MainMenu : MenuBase
    {
        public MainMenu()
        {
        }

        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            switch (buttonId)
            {
                case MenuButtonId.SinglePlayer_SinglePlayer:
                    uiManager.PerformAction(GameState.SceneSelect, new StartGameParams
                    {
                        TypeOfGame = GameType.SinglePlayer,
                        ModeOfGame = GameMode.Standard
                    });
                    break;
                case MenuButtonId.SinglePlayer_TimeAttack:
                    // Only the game type is set; ModeOfGame keeps its default value.
                    uiManager.PerformAction(GameState.SceneSelect, new StartGameParams
                    {
                        TypeOfGame = GameType.TimeAttack
                    });
                    break;
                case MenuButtonId.MultiPlayer_PlayOnline:
                    // Deferred scene selection that runs only if the health check invokes it.
                    var hcEvent = new Action(() =>
                    {
                        uiManager.PerformAction(GameState.SceneSelect, new StartGameParams
                        {
                            TypeOfGame = GameType.Online,
                            ModeOfGame = GameMode.QuickMatch
                        });
                    });

                    uiManager.PerformAction(ServiceState.HealthCheck, new ServiceStateParams
                    {
                        GameType = GameType.Online,
                        Action = hcEvent
                    });
                    break;
                case MenuButtonId.MultiPlayer_PassAndPlay:
                    uiManager.PerformAction(GameState.SceneSelect, new StartGameParams
                    {
                        TypeOfGame = GameType.PassAndPlay,
                        ModeOfGame = GameMode.QuickMatch
                    });
                    break;
                case MenuButtonId.OnlineGame_Facebook:
                    // Opening the Facebook panel is likewise deferred to the health check, here
                    // for the Facebook game type.
                    Action action = (() =>
                    {
                        uiManager.SetActiveMenu(MenuId.FacebookPanel);
                    });

                    uiManager.PerformAction(ServiceState.HealthCheck, new ServiceStateParams
                    {
                        GameType = GameType.OnlineFacebook,
                        Action = action
                    });
                    break;

                case MenuButtonId.MainMenu_Help:
                    uiManager.SetActiveMenu(MenuId.Help);

                    break;
            }
        }

        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {
            switch (uiValue.Type)
            {
            }
        }

        /// <summary>
        /// Pushes a GameType UI value through the UI manager; this is the same value kind GamePanel
        /// uses to set player names and tutorial state.
        /// </summary>
        private void SetGameUI(GameType TypeOfGame)
        {
            uiManager.UpdateUIValue<GameTypeValue>(new UIValue<GameTypeValue>
            {
                Type = UIValueType.GameType,

                Value = new GameTypeValue
                {
                    GameType = TypeOfGame
                }
            });
        }
    }
}
