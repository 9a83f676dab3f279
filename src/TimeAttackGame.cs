/*
 * Single-player timed mode where bags are thrown against a clock that starts on the first throw.
 * Each hole-in adds seconds and resets its bag. The game ends when time has run out and a bag has
 * stopped, or when the bags run out. BagThrown and AllBagsStopped flip bagStopped so Update never
 * ends the game mid-toss. Hole-in multipliers and on-board tallies build DisplayScore, which
 * GameOver reports, submits through AccountManager and keeps as a stored high score.
 */
using UnityEngine;

namespace lanvarex
{
    using ui;

    public class TimeAttackGame : SinglePlayerGame
    {
        /// <summary>
        /// Seconds on the clock at the start; each hole-in raises the limit by the increment, so 30
        /// becomes 33 after one.
        /// </summary>
        private const int TIME_ATTACK_START_TIME = 30;
        private const int TIME_ATTACK_INCREMENT_TIME = 3;

        private bool timerStarted;
        private bool timeUp;
        /// <summary>
        /// Starts true so the clock can end the game before any bag is in the air; BagThrown clears
        /// it and AllBagsStopped sets it again.
        /// </summary>
        private bool bagStopped = true;

        /// <summary>
        /// Real time of the first throw, taken from realtimeSinceStartup so the clock ignores
        /// Time.timeScale.
        /// </summary>
        private float startTime;
        private int currentTime;

        public override void StartGame(StartGameParams stateParams)
        {
            ResetScoresUI();

            base.StartGame(stateParams);

            currentTime = TIME_ATTACK_START_TIME;
            timerStarted = false;
            timeUp = false;

            // Set default multiplier
            var scores = ScoreManager.GetPlayerScores(CurrentPlayer);
            scores.Multiplier = 1;

            UIManager.UpdateUIValue(new UIValue<PlayerScores> { Type = UIValueType.MultiplierScoreLabel, Value = scores });

            // Generate wind
            BagToss.WindForce = WindManager.GenerateWind().WindForce;
            UIManager.UpdateUIValue(new UIValue<WindValue> { Type = UIValueType.WindForce, Value = WindManager.Value });
        }

        public override void BagThrown(GameStateParams stateParams)
        {
            base.BagThrown(stateParams);
            if (!timerStarted)
            {
                startTime = Time.realtimeSinceStartup;
                timerStarted = true;
            }

            bagStopped = false;
        }

        public override bool AllBagsStopped(GameStateScoreParams scoreParams)
        {
            bagStopped = true;

            // Set stateParams.Bag and stateParams.Score so that it can be used by events
            scoreParams.Player = CurrentPlayer;
            scoreParams.BagIndex = BagManager.GetCurrentBagIndex(CurrentPlayer);
            scoreParams.RewardsEnabled = true;

            ScoreManager.AddScore(scoreParams, true);

            ScoreManager.SetMultiplier(scoreParams, CurrentPlayer);

            // Hole ins and consecutive onboards award points
            if (scoreParams.Score.IsHoleIn)
            {
                // A hole-in adds three times the multiplier left by the calls above, so a
                // multiplier of 2 adds 6 to TempScore.
                ScoreManager.GetPlayerScores(CurrentPlayer).TempScore += (3 * scoreParams.Score.Multiplier);
                ScoreManager.GetPlayerScores(CurrentPlayer).TotalHoleInCount += 1;
            }
            else if (scoreParams.Score.IsOnBoard)
            {
                // TotalScore is cleared just before TallyScores(false) runs; a bag off the board
                // takes neither branch and changes no score.
                ScoreManager.GetPlayerScores(CurrentPlayer).TotalScore = 0;
                ScoreManager.GetPlayerScores(CurrentPlayer).TotalOnBoardCount += 1;
                ScoreManager.GetPlayerScores(CurrentPlayer).TallyScores(false);
            }

            // Update score UI
            ScoreManager.GetPlayerScores(CurrentPlayer).DisplayScore = ScoreManager.GetPlayerScores(CurrentPlayer).TotalScore + ScoreManager.GetPlayerScores(CurrentPlayer).TempScore;

            // Shows DisplayScore, the TotalScore plus TempScore sum set just above, so 4 and 6
            // show as 10; GameOver reports this same value.
            UIManager.UpdateUIValue(new UIValue<PlayerScores> { Type = UIValueType.MultiplierScoreLabel, Value = ScoreManager.GetPlayerScores(CurrentPlayer) });
            // End Score UI

            // Grey out corresponding bag
            if (scoreParams.Score.IsHoleIn)
            {
                // A hole-in buys back time and resets the bag instead of greying its icon, so only
                // on-board and off-board bags dim to quarter alpha.
                currentTime += TIME_ATTACK_INCREMENT_TIME;
                BagManager.ResetCurrentBag(CurrentPlayer);
            }
            else
            {
                // The UI counts players from 1, so the PlayerNumber value is shifted up by one.
                UIBagColorValue colorValue = new UIBagColorValue
                {
                    Player = (int)CurrentPlayer + 1,
                    Index = BagManager.GetCurrentBagIndex(CurrentPlayer),
                    Alpha = UI_BAG_GREY_ALPHA
                };
                UIManager.UpdateUIValue(new UIValue<UIBagColorValue> { Type = UIValueType.UIBagAlpha, Value = colorValue });
            }

            // If no bags are left for this player, then we're done
            // the player is complete after an entire round

            bool returnValue = BagManager.HasBagsLeft(CurrentPlayer);

            if (!returnValue)
            {
                // Out of bags: the clock stops and false tells the caller this player is done;
                // true keeps the turn going.
                timerStarted = false;
                return false;
            }

            return true;
        }

        public override void BagStateChange(GameStateScoreParams scoreParams)
        {
            // Later changes to a bag's state are scored at a multiplier of 1, and AddScore gets
            // false here where AllBagsStopped passes true.
            scoreParams.Score.Multiplier = 1;
            ScoreManager.AddScore(scoreParams, false);

            // Grey out bag if hole in
            if (scoreParams.Score.IsHoleIn)
            {
                BagManager.DisableBag(scoreParams.Player, scoreParams.BagIndex);
            }
        }

        public override bool Completed()
        {
            if (timeUp || (!BagManager.HasBagsLeft(CurrentPlayer)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void ProceedWithTurn()
        {
            // Generate wind
            BagToss.WindForce = WindManager.GenerateWind().WindForce;
            UIManager.UpdateUIValue(new UIValue<WindValue> { Type = UIValueType.WindForce, Value = WindManager.Value });

            GameObject bagSprite;

            bagSprite = BagManager.GetNewBag(this.TypeOfGame, CurrentPlayer);

            // get the index for the current player which tells us the next bag sprite to
            // display and enable it
            BagToss.EnableBag(bagSprite);

            BagToss.TouchEnabled = true;
        }

        public override void Update()
        {
            if (timerStarted)
            {
                float runtime = Time.realtimeSinceStartup - startTime;
                // Despite its name, elapsedTime holds seconds left: currentTime minus the
                // rounded-up runtime. With currentTime 30 and runtime 4.2 it is 30 − 5 = 25, so
                // remainder is 5 and the timer gets 5/30 ≈ 0.17, the share of time used.
                int elapsedTime = currentTime - (int)Mathf.Ceil(runtime);
                float remainder = currentTime - elapsedTime;
                // Skipped only while ceil(runtime) is 0; once runtime passes currentTime the share
                // can exceed 1, e.g. runtime 31.5 gives 32/30 while a late bag is still moving.
                if (elapsedTime != currentTime)
                {
                    // Scale remainder to to between 0-1
                    float scaledRemainder = remainder / currentTime;
                    UIManager.UpdateUIValue(new UIValue<float> { Type = UIValueType.Timer, Value = scaledRemainder });                
                }

                // Done if timer has elapsed and no bags are being tossed
                // Avoids a bug where bag disappears if time expires while tossing
                if (elapsedTime <= 0 && bagStopped)
                {
                    timerStarted = false;
                    // timeUp makes Completed return true and GameOver pick its time-up flag set.
                    timeUp = true;

                    GameManager.SetGameState(GameState.GameOver);
                }
            }
        }

        private void ResetScoresUI()
        {
            UIManager.UpdateUIValue(new UIValue<ScoreValue> { Type = UIValueType.ResetRoundScore });
        }

        public override void GameOver(bool gameComplete)
        {
            GameStateCompleteParams completeParams;
            // The flag set depends only on timeUp, so a game that ends with the bags gone and time
            // left takes the second one.
            if (timeUp)
            {
                completeParams = new GameStateCompleteParams(false, false, true);
            }
            else
            {
                completeParams = new GameStateCompleteParams(true, false, false);
            }

            // Only displayed for 1 player
            var scores = ScoreManager.GetPlayerScores(CurrentPlayer);
            int totalScore = scores.DisplayScore;

            completeParams.CompleteState.GameCompleteStats(totalScore, scores.TotalHoleInCount, scores.TotalOnBoardCount, scores.MaxConsecutiveHoleIns, ScoreManager.Inning);

            GameManager.SetGameState(GameState.Complete, completeParams);

            // AccountManager maps this action to a time-attack leaderboard submission of
            // totalScore plus an achievement unlock.
            AccountManager.PerformAction(AccountAction.TimeAttackAchievement, new AccountActionParams { NumberStat = totalScore });

            // Only a strictly higher score replaces the stored best, which is written to
            // PlayerPrefs under TimeAttackHighScore.
            if (totalScore > RALRIROCore.TimeAttackHighScore)
            {
                RALRIROCore.TimeAttackHighScore = totalScore;
                PlayerPrefs.SetInt("TimeAttackHighScore", RALRIROCore.TimeAttackHighScore);
            }
        }
    }
}
