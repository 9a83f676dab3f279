/*
 * Runs a game played on one device by players One and Two, with Two thrown by the AI when UseAI is
 * set. StartGame loads the rules and bags, ProceedWithTurn readies each throw, BagStateChange
 * scores bags as they change, and AllBagsStopped gives the final score and switches players.
 * AllBagsStopped returns false once the second player of the inning runs out of bags, and
 * EndOfInning then resets for the next inning. Completed decides when the game ends, and GameOver
 * records stats and win achievements for player One.
 */
using UnityEngine;
using lanvarex.ui;

namespace lanvarex
{
	public class SinglePlayerGame : GameBase
	{
		/// <summary>
		/// Only set when UseAI is true at StartGame; ProceedWithTurn also checks UseAI, so its
		/// default value never triggers an AI throw.
		/// </summary>
		private PlayerNumber AIPlayer;

		public SinglePlayerGame ()
		{}

		#region Properties
		public bool UseAI{ get; set;}
		#endregion

		/// <summary>
		/// There is no turn timer here, unlike the online game, so Update has nothing to do.
		/// </summary>
		public override void Update ()
		{}


		/// <summary>
		/// Player One always starts, and the bags are built around them.
		/// </summary>
		public override void StartGame (StartGameParams stateParams)
		{
			ResetScoresUI ();
			startingPlayer = PlayerNumber.One;
			if (UseAI) {
				AIPlayer = PlayerNumber.Two;
			}

			winningScore = stateParams.GameRules.WinningScore;
			maxInnings = stateParams.GameRules.MaxInnings;
			SuddenDeath = stateParams.GameRules.SuddenDeath;
			CurrentPlayer = startingPlayer;

			BagToss.WindForce = WindManager.GenerateWind ().WindForce;
			UIManager.UpdateUIValue (new UIValue<WindValue> { Type = UIValueType.WindForce, Value = WindManager.Value });

			UIManager.UpdateUIValue (new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores (PlayerNumber.One) });
			UIManager.UpdateUIValue (new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores(PlayerNumber.Two) });

			BagToss.enabled = true;
			BagManager.NumBags = NumBags;
			BagManager.InitializeBags (startingPlayer);
		}

		public override void BagThrown (GameStateParams stateParams)
		{}

		/// <summary>
		/// Rewards are always enabled here. Returns false without switching when the non-starting
		/// player has used all bags, which ends the inning; otherwise the turn passes and true is
		/// returned.
		/// </summary>
		public override bool AllBagsStopped (GameStateScoreParams scoreParams)
		{
			scoreParams.Player = CurrentPlayer;
			scoreParams.BagIndex = BagManager.GetCurrentBagIndex (CurrentPlayer);
			scoreParams.RewardsEnabled = true;
			scoreParams.Score.Multiplier = scoreScale;
			ScoreManager.AddScore (scoreParams, true);
			UpdateScoreUI (scoreParams);
			DitherBagUI (scoreParams);

			if (scoreParams.Score.IsHoleIn) {
				BagManager.DisableCurrentBag (CurrentPlayer);
			}

			bool bagsLeft = BagManager.HasBagsLeft (CurrentPlayer);

			if (CurrentPlayer != startingPlayer && !bagsLeft) {
				return false;
			}

			SwitchPlayer ();
			return true;
		}

		/// <summary>
		/// Scores a bag's state change with AddScore(…, false), where AllBagsStopped passes true; a
		/// hole-in disables the bag whoever owns it, as both players are local.
		/// </summary>
		public override void BagStateChange(GameStateScoreParams scoreParams)
		{
			scoreParams.Score.Multiplier = scoreScale;
			ScoreManager.AddScore (scoreParams, false);
			UpdateScoreUI (scoreParams);

			if (scoreParams.Score.IsHoleIn) {
				BagManager.DisableBag (scoreParams.Player, scoreParams.BagIndex);
			}
		}

		void ResetScoresUI ()
		{
			UIManager.UpdateUIValue (new UIValue<ScoreValue> { Type = UIValueType.ResetRoundScore });
		}

		void UpdateScoreUI (GameStateScoreParams scoreParams)
		{
			int uiScoreValue;
			if(scoreParams.Score.IsHoleIn){
				uiScoreValue = UI_HOLE_IN_SCORE_VALUE;
			}else if(scoreParams.Score.IsOnBoard){
				uiScoreValue = UI_ON_BOARD_SCORE_VALUE;
			}else{
				uiScoreValue = UI_OFF_BOARD_SCORE_VALUE;
			}
			UIManager.UpdateUIValue (new UIValue<ScoreValue> { Type = UIValueType.SetRoundItemScore, 
				Value = new ScoreValue { Player = (int)scoreParams.Player, Index = scoreParams.BagIndex, Score = uiScoreValue } });
		}

		void DitherBagUI (GameStateScoreParams scoreParams)
		{
			UIBagColorValue uiBagColor = new UIBagColorValue ();
			// UIBagColorValue takes the player's enum value plus one, while UpdateScoreUI's
			// ScoreValue uses it unshifted.
			uiBagColor.Player = ((int)scoreParams.Player) + 1;
			uiBagColor.Index = scoreParams.BagIndex;
			uiBagColor.Alpha = UI_BAG_GREY_ALPHA;

			UIManager.UpdateUIValue (new UIValue<UIBagColorValue> { Type = UIValueType.UIBagAlpha, 
				Value = uiBagColor });	
		}

		/// <summary>
		/// AI turns keep the previous wind and throw without touch input; a human turn draws new
		/// wind and shows it before enabling touch.
		/// </summary>
		public override void ProceedWithTurn ()
		{
			GameObject bag = BagManager.GetNewBag (TypeOfGame, CurrentPlayer);
			BagToss.EnableBag (bag);

			if (CurrentPlayer == AIPlayer && UseAI) {
				BagToss.TouchEnabled = false;
				BagToss.ThrowBagWithAI ();
			} else {
				BagToss.WindForce = WindManager.GenerateWind ().WindForce;
				UIManager.UpdateUIValue (new UIValue<WindValue> { Type = UIValueType.WindForce, Value = WindManager.Value });
				BagToss.TouchEnabled = true;
			}
		}
			
		/// <summary>
		/// Same end rules as the online game: the starting player swaps when TwoPlayerZeroSum is
		/// true, either score at winningScore ends the game, and after maxInnings with SuddenDeath
		/// any lead does.
		/// </summary>
		public override bool Completed ()
		{

			PlayerNumber otherPlayer = startingPlayer == PlayerNumber.One ? PlayerNumber.Two : PlayerNumber.One;
			PlayerScores startPlayerScores = ScoreManager.GetPlayerScores (startingPlayer);
			PlayerScores otherPlayerScores = ScoreManager.GetPlayerScores (otherPlayer);
			bool isZeroSum = ScoreManager.TwoPlayerZeroSum (startPlayerScores, otherPlayerScores);
			if (isZeroSum) {
				startingPlayer = otherPlayer;
			}

			UIManager.UpdateUIValue (new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores (PlayerNumber.One) });
			UIManager.UpdateUIValue (new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores(PlayerNumber.Two) });

			int firstPlayerScore = startPlayerScores.DisplayScore;
			int secondPlayerScore = otherPlayerScores.DisplayScore;

			if (firstPlayerScore >= winningScore || secondPlayerScore >= winningScore) {
				return true;
			}

			Debug.Log ("[ralriro] Inning: " + ScoreManager.Inning + " flag: " + SuddenDeath);
			// Once maxInnings are played with sudden death on, any lead ends the game and a tie continues.
			if (ScoreManager.Inning >= maxInnings && SuddenDeath) {
				if (firstPlayerScore > secondPlayerScore || secondPlayerScore > firstPlayerScore) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Touch is re-enabled for every inning, since both players are local.
		/// </summary>
		public override void EndOfInning ()
		{
			CurrentPlayer = startingPlayer;
			BagToss.TouchEnabled = true;
			BagManager.InitializeBags (startingPlayer);
			ResetScoresUI ();
		}

		/// <summary>
		/// Results are from player One's side: a win when One reached winningScore, when
		/// gameComplete is false, or when One leads; ties count as a loss.
		/// </summary>
		public override void GameOver (bool gameComplete)
		{
			ResetScoresUI ();

			GameStateCompleteParams completeState;

			PlayerScores player1Scores = ScoreManager.GetPlayerScores (PlayerNumber.One);
			int player1Score = player1Scores.DisplayScore;

			PlayerNumber otherPlayer = PlayerNumber.Two;
			PlayerScores player2Scores = ScoreManager.GetPlayerScores (PlayerNumber.Two);
			int player2Score = ScoreManager.GetPlayerScores (otherPlayer).DisplayScore;


			if (player1Score >= winningScore || !gameComplete) {
				// Won by default. Actually the game shouldn't call game over when someone wins by default.
				completeState = new GameStateCompleteParams (true, false, false);
			} else if (player1Score > player2Score) {
				completeState = new GameStateCompleteParams (true, false, false);
			} else {
				completeState = new GameStateCompleteParams (false, true, false);
			}

			// In a two-human game the stats are One's on a win and Two's otherwise, ties included;
			// against the AI they are always player One's.
			if (!UseAI) {
				if (completeState.CompleteState.Won) {
					completeState.CompleteState.GameCompleteStats (player1Score, 
						player1Scores.TotalHoleInCount, 
						player1Scores.TotalOnBoardCount, 
						player1Scores.MaxConsecutiveHoleIns,
						ScoreManager.Inning);
				} else {
					completeState.CompleteState.GameCompleteStats (player2Score, 
						player2Scores.TotalHoleInCount, 
						player2Scores.TotalOnBoardCount, 
						player2Scores.MaxConsecutiveHoleIns,
						ScoreManager.Inning);
				}
			} else {
				// This counter goes up only after a game won against the AI.
				if (completeState.CompleteState.Won) {
					RALRIROCore.GamesWon++;
					PlayerPrefs.SetInt ("GamesWon", RALRIROCore.GamesWon);
				}
				completeState.CompleteState.GameCompleteStats (player1Score, 
					player1Scores.TotalHoleInCount, 
					player1Scores.TotalOnBoardCount, 
					player1Scores.MaxConsecutiveHoleIns,
					ScoreManager.Inning);
			}
			if (completeState.CompleteState.Won) {
				// Adding one counts this win: 9 earlier wins give 10 and fire Won10. These
				// achievements fire on any player One win, with or without the AI.
				int gamesWon = AccountManager.SingleGamesWon;
				gamesWon++;
				if (gamesWon >= 10) {
					AccountManager.PerformAction (AccountAction.Won10);
				}
				if (gamesWon >= 50) {
					AccountManager.PerformAction (AccountAction.Won50);
				}
				if (player2Score == 0) {
					AccountManager.PerformAction (AccountAction.ShutOutAchievement);
				}
				if (ScoreManager.GetPlayerScores (PlayerNumber.One).QualifiesForComeback) {
					AccountManager.PerformAction (AccountAction.ComeBackKidAchievement);
				}
				AccountManager.PerformAction (AccountAction.SinglePlayerGamesWon, new AccountActionParams { NumberStat = gamesWon });
			}
			GameManager.SetGameState (GameState.Complete, completeState);
		}
	}
}
