/*
 * Runs the end-of-game screen. It fills six metric labels from an EndGameMetrics value and turns
 * its two buttons into game actions. Rematch hides the pressed button for five seconds and asks
 * for a rematch. Quit cancels any multiplayer match, requests a fullscreen ad and goes back a
 * menu. Any click clears the visible flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace lanvarex.ui
{
    public class EndGamePanel : MenuBase
    {
        
        public bool visible = false;

        /////Metrics Labels//////    
        [Header("Metrics Labels")]
        public UILabel Score_Label;
        public UILabel Innings_Label;
        public UILabel InTheHole_Label;
        public UILabel OnTheBoard_Label;
        public UILabel HoleIns_Label;
        public UILabel Winning_Label;

        /***************************************************
         *  Rematch and Exit game operations
         **************************************************/
        
        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            visible = false;
            switch (buttonId) {
                case MenuButtonId.EndGame_Rematch:
                    // The coroutine disables the button before this call returns, so a second tap
                    // cannot send another Rematch within five seconds.
                    StartCoroutine(WaitButton(button));

                    uiManager.PerformAction(GameState.Rematch);
                    break;
                
                case MenuButtonId.EndGame_Quit:
                    //Cancel any active multiplayer matches
                    uiManager.PerformAction(MultiPlayerAction.Cancel);
                    uiManager.PerformAction(AdsAction.ShowFullscreen);
                    uiManager.Back();
                    break;
            }
        }

        /// <summary>
        /// Re-enables the button after 5 seconds. If this panel's GameObject is deactivated first,
        /// Unity stops the coroutine and the button stays inactive.
        /// </summary>
        private IEnumerator WaitButton(GameObject button)
        {
            button.SetActive(false);

            yield return new WaitForSeconds(5f);
            button.SetActive(true);
        }

        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {

            UIValueType type = uiValue.Type;

            switch (type)
            {
                case UIValueType.EndGameMetrics:
                    {
                        //Update the metrics values based on the message
                        EndGameMetricsValues metricsValues = (uiValue as UIValue<EndGameMetricsValues>).Value;

                        // Metrics arrive as finished strings and are shown as they are. The value
                        // must be a UIValue<EndGameMetricsValues>, or the as-cast yields null and
                        // reading Value throws.
                        Score_Label.text = metricsValues.Score;
                        Innings_Label.text = metricsValues.Innings;

                        InTheHole_Label.text = metricsValues.InTheHole;
                        OnTheBoard_Label.text = metricsValues.OnTheBoard;

                        HoleIns_Label.text = metricsValues.HoleIns;
                        Winning_Label.text = metricsValues.Winning;
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
