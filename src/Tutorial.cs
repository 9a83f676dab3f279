/*
 * Scripted tutorial match: player one is taught through dialogues and animations while an optional
 * AI plays player two. ProceedWithTurn picks the dialogue, wind and touch state from tutStep,
 * which advances only after an AI throw. Every bag scores at a multiplier of 1. AllBagsStopped
 * ends the match once player two has thrown a last bag, then switches to the main menu and raises
 * a login dialogue.
 */
using UnityEngine;

namespace lanvarex
{
    using ui;

    public class Tutorial : SinglePlayerGame
    {
        /// <summary>
        /// Set only when UseAI is on; ProceedWithTurn also checks UseAI, so this field's default
        /// value alone never triggers the AI branch.
        /// </summary>
        private PlayerNumber AIPlayer;

        /// <summary>
        /// Only the AI branch increments tutStep. With AI on, player one sees steps 0 to 3 on turns
        /// one to four and no new dialogue after that; with AI off, every turn takes the step-0
        /// branch.
        /// </summary>
        private int tutStep = 0;

        public bool UseAI { get; set; }

        TutorialAnimator tutAnim = new TutorialAnimator();

        public override void Update()
        {
            // no op
        }

        public override void StartGame(StartGameParams stateParams)
        {
            // Ensure initial state
            tutStep = 0;

            // Always start one
            startingPlayer = PlayerNumber.One;

            // Figure out who user AI is playing (full multiplayer is not compatible)
            if (UseAI)
            {
                AIPlayer = PlayerNumber.Two;
            }
            // Rule values are copied into the GameBase fields; no code in this class reads them
            // afterwards.
            winningScore = stateParams.GameRules.WinningScore;
            maxInnings = stateParams.GameRules.MaxInnings;
            SuddenDeath = stateParams.GameRules.SuddenDeath;

            CurrentPlayer = startingPlayer;

            // The opening step starts with no wind, and the wind meter is updated to match.
            BagToss.WindForce = WindManager.SetWind(0, 0).WindForce;
            UIManager.UpdateUIValue(new UIValue<WindValue> { Type = UIValueType.WindForce, Value = WindManager.Value });

            UIManager.UpdateUIValue(new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores(PlayerNumber.One) });
            UIManager.UpdateUIValue(new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores(PlayerNumber.Two) });

            BagToss.enabled = true;
            BagManager.NumBags = NumBags;
            BagManager.InitializeBags(startingPlayer);

            // Puts the UI in its first tutorial state, touching the bag; step 3 later moves it to
            // BagScores.
            UIManager.UpdateUIValue(new UIValue<GameTypeValue> { Type = UIValueType.GameType, Value = new GameTypeValue { TutState = TutorialState.TouchBag } });
        }

        public override void BagThrown(GameStateParams stateParams)
        {
            // no op
        }

        public override bool AllBagsStopped(GameStateScoreParams scoreParams)
        {
            // Set stateParams.Bag and stateParams.Score so that it can be used by events
            scoreParams.Player = CurrentPlayer;
            scoreParams.BagIndex = BagManager.GetCurrentBagIndex(CurrentPlayer);
            scoreParams.RewardsEnabled = true;

            // Tutorial only awards one point per toss
            scoreParams.Score.Multiplier = 1;

            // With the multiplier forced to 1 just before, AddScore records every toss at the same
            // scale; the round label takes its 3, 1 or 0 from UpdateScoreUI.
            ScoreManager.AddScore(scoreParams, true);
            UpdateScoreUI(scoreParams);

            DitherBagUI(scoreParams);

            // Grey out bag if hole in
            if (scoreParams.Score.IsHoleIn)
            {
                BagManager.DisableCurrentBag(CurrentPlayer);
            }

            // If no bags are left for this player, then we're done
            // the player is complete after an entire round
            bool returnValue = BagManager.HasBagsLeft(CurrentPlayer);

            // The player is switched before the end check, so CurrentPlayer == startingPlayer
            // means player two just threw.
            SwitchPlayer();

            // The end comes when player two has just thrown with no bags left, which ends the
            // tutorial after both players' last bags.
            if (CurrentPlayer == startingPlayer && !returnValue)
            {
                // Dismiss educational dialogue
                UIManager.DialogueRequest(null);
                // Closes the tutorial by returning to the main menu and offering a login choice
                // whose primary action is SocialAction.Login; the secondary choice carries no
                // action.
                UIManager.SetActiveMenu(MenuId.Main);
                UIManager.DialogueRequest(new DialogueRequest
                {
                    Type = DialogueType.Full,
                    Title = "Initial Login",
                    Summary = "Logging in with Facebook will save your game progress and enable you to restore it on other devices.",
                    PrimaryLabel = "Facebook Login",
                    PrimaryAction = SocialAction.Login,
                    SecondaryLabel = "Guest Login",
                    SecondaryAction = null
                });
                TutorialAnimator.ResetAlertPanel();
                // The alert panel and round scores are cleared, and false reports that play is
                // over.
                ResetScoresUI();
                return false;
            }

            // Play goes on with the other player, who became CurrentPlayer through SwitchPlayer
            // above.
            return true;
        }

        public override void BagStateChange(GameStateScoreParams scoreParams)
        {
            // A bag's later state change is rescored at multiplier 1 through AddScore with false
            // and its round label is redrawn; a bag that became a hole-in is disabled by its
            // player and index.
            scoreParams.Score.Multiplier = 1;
            ScoreManager.AddScore(scoreParams, false);

            UpdateScoreUI(scoreParams);

            // Grey out bag if hole in
            if (scoreParams.Score.IsHoleIn)
            {
                BagManager.DisableBag(scoreParams.Player, scoreParams.BagIndex);
            }
        }

        private void ResetScoresUI()
        {
            UIManager.UpdateUIValue(new UIValue<ScoreValue> { Type = UIValueType.ResetRoundScore });
        }

        private void UpdateScoreUI(GameStateScoreParams scoreParams)
        {
            int score;

            // A hole-in is checked first, so it shows 3 even if the on-board flag is also set; the
            // label shows 3, 1 or 0 whatever score was recorded.
            if (scoreParams.Score.IsHoleIn)
            {
                score = UI_HOLE_IN_SCORE_VALUE;
            }
            else if (scoreParams.Score.IsOnBoard)
            {
                score = UI_ON_BOARD_SCORE_VALUE;
            }
            else
            {
                score = UI_OFF_BOARD_SCORE_VALUE;
            }

            // Update round score UI
            UIManager.UpdateUIValue(new UIValue<ScoreValue>
            {
                Type = UIValueType.SetRoundItemScore,
                Value = new ScoreValue
                {
                    Player = (int)scoreParams.Player,
                    Index = scoreParams.BagIndex,
                    Score = score
                }
            });
        }

        /// <summary>
        /// The bag icon adds one to the PlayerNumber value while UpdateScoreUI sends the raw value,
        /// so the same player is numbered one higher here than in the round score.
        /// </summary>
        private void DitherBagUI(GameStateScoreParams scoreParams)
        {
            // Grey out originating bag in UI
            UIBagColorValue colorValue = new UIBagColorValue
            {
                Player = (int)scoreParams.Player + 1,
                Index = scoreParams.BagIndex,
                Alpha = UI_BAG_GREY_ALPHA
            };
            UIManager.UpdateUIValue(new UIValue<UIBagColorValue> { Type = UIValueType.UIBagAlpha, Value = colorValue });
        }

        public override void ProceedWithTurn()
        {
            GameObject bagSprite;

            bagSprite = BagManager.GetNewBag(this.TypeOfGame, CurrentPlayer);

            // get the index for the current player which tells us the next bag sprite to
            // display and enable it
            BagToss.EnableBag(bagSprite);

            // On the AI's turn, touch is disabled and the bag is thrown automatically; the step-0
            // notice runs only before the AI's first throw, and every AI throw advances tutStep.
            if (CurrentPlayer == AIPlayer && UseAI)
            {
                switch (tutStep)
                {
                    case 0:
                        // The null request first removes player one's open tutorial dialogue
                        // before the opponent notice appears.
                        UIManager.DialogueRequest(null);
                        UIManager.DialogueRequest(new DialogueRequest
                        {
                            Type = DialogueType.Tutorial,
                            Title = "Opponent Turn",
                            Summary = "Your opponent (Blue) will now throw."
                        });
                        TutorialAnimator.ShowAIDialogue();
                        break;
                    default:
                        // Nothing
                        break;
                }
                BagToss.TouchEnabled = false;
                BagToss.ThrowBagWithAI();
                tutStep++;
            }
            else
            {
                switch (tutStep)
                {
                    case 0:
                        UIManager.DialogueRequest(new DialogueRequest
                        {
                            Type = DialogueType.Tutorial,
                            Title = "Welcome!",
                            Summary = "Touch the bag, slowly drag up, then release to throw it."
                        });
                        TutorialAnimator.Swipe();
                        // Steps 0 and 1 use fixed wind set through SetWind; steps 2 and 3 draw
                        // random wind with GenerateWind.
                        BagToss.WindForce = WindManager.SetWind(0, 0).WindForce;
                        break;
                    case 1:
                        UIManager.DialogueRequest(null);
                        UIManager.DialogueRequest(new DialogueRequest
                        {
                            Type = DialogueType.Tutorial,
                            Title = "Wind direction",
                            Summary = "Wind direction and strength is shown on the wind meter."
                        });
                        TutorialAnimator.Wind();
                        BagToss.WindForce = WindManager.SetWind(6, 1).WindForce;
                        break;
                    case 2:
                        UIManager.DialogueRequest(null);
                        UIManager.DialogueRequest(new DialogueRequest
                        {
                            Type = DialogueType.Tutorial,
                            Title = "Throw type",
                            Summary = "Tap the throw button to switch between different throw styles."
                        });
                        TutorialAnimator.TossType();
                        BagToss.WindForce = WindManager.GenerateWind().WindForce;
                        break;
                    case 3:
                        UIManager.DialogueRequest(null);
                        UIManager.DialogueRequest(new DialogueRequest
                        {
                            Type = DialogueType.Tutorial,
                            Title = "Bag scores",
                            Summary = "A bag earns 3 points in the hole, and 1 point on the board."
                        });
                        TutorialAnimator.BagScores();
                        // Step 3 also moves the UI to its BagScores tutorial state.
                        UIManager.UpdateUIValue(new UIValue<GameTypeValue> { Type = UIValueType.GameType, Value = new GameTypeValue { TutState = TutorialState.BagScores } });
                        BagToss.WindForce = WindManager.GenerateWind().WindForce;
                        break;
                    default:
                        break;
                }
                // Whatever the step, the meter shows the current wind and the player may throw;
                // past step 3, no new wind is set.
                UIManager.UpdateUIValue(new UIValue<WindValue> { Type = UIValueType.WindForce, Value = WindManager.Value });
                BagToss.TouchEnabled = true;
            }
        }

        /// <summary>
        /// Returns true whatever the state; the tutorial ends when AllBagsStopped returns false.
        /// </summary>
        public override bool Completed()
        {
            // Tutorial is always over after the initial player
            return true;
        }

        public override void EndOfInning()
        {
            // no op
        }

        public override void GameOver(bool gameComplete)
        {
            // no op
        }
    }
}
