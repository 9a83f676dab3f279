/*
 * Runs one side of an online two-player match: GameBase hooks handle the local player's turns and
 * the Remote* methods apply the opponent's. ProceedWithTurn arms a turn timer only on a local
 * turn, and Update forfeits the turn when it runs out unless BagThrown stops it first. Local bag
 * events are scored here and reported to MultiplayerManager, while events received from the
 * opponent are scored without being reported back. Completed decides when the match ends, and
 * GameOver builds the result and achievements from the local player's side.
 */
using UnityEngine;
using lanvarex.ui;

namespace lanvarex
{
	public class MultiPlayerOnlineGame : GameBase
	{
		private const int MULTIPLAYER_TURN_TIME = 10;
		/// <summary>
		/// True only while a local turn is being timed; set by ProceedWithTurn, and cleared by
		/// BagThrown, StartGame and Update at zero.
		/// </summary>
		private bool timerStarted;
		private bool timeUp;
		private float startTime;
		private int currentTime;

		public MultiPlayerOnlineGame ()
		{
		}

		#region Properties
		public MultiplayerManager MultiplayerManager{ get; set; }
		#endregion
		/// <summary>
		/// Counts whole seconds rounded up. With 10 seconds and 2.3 s elapsed, Ceil gives 3, which
		/// leaves 7 and a bar value of 3 / 10 = 0.3. The turn is forfeited once more than 9 s have
		/// passed, when Ceil reaches 10. Clearing the flag first makes that happen only once per
		/// turn.
		/// </summary>
		public override void Update ()
		{
			if (timerStarted) {
				float currentGameTime = Time.realtimeSinceStartup - startTime;
				int totalSecondsLeft = currentTime - (int)Mathf.Ceil (currentGameTime);
				float timerScale = currentTime - totalSecondsLeft;
				// update the progress bar
				if (totalSecondsLeft != currentTime) {
					float timerPercentage = timerScale / currentTime;
					UIManager.UpdateUIValue<float> (new UIValue<float> { Type = UIValueType.Timer, Value = timerPercentage });
				}
				if (totalSecondsLeft <= 0) {
					timerStarted = false;
					BagToss.ForfeitTurn ();
				}
			}
		}


		/// <summary>
		/// Registers with the manager, loads the rules, makes the starting player current and
		/// builds the bags around the local player's number; the timer stays off until
		/// ProceedWithTurn.
		/// </summary>
		public override void StartGame (StartGameParams stateParams)
		{
			ResetScoresUI ();
			MultiplayerManager.CurrentGame = this;
			currentTime = MULTIPLAYER_TURN_TIME;
			timerStarted = false;
			timeUp = false;

			winningScore = stateParams.GameRules.WinningScore;
			maxInnings = stateParams.GameRules.MaxInnings;
			SuddenDeath = stateParams.GameRules.SuddenDeath;


			startingPlayer = stateParams.StartingPlayer;
			CurrentPlayer = startingPlayer;

			BagToss.enabled = true;
			BagManager.NumBags = NumBags;
			BagManager.InitializeBags (stateParams.LocalPlayerNumber);

			BagToss.WindForce = WindManager.GenerateWind ().WindForce;
			UIManager.UpdateUIValue (new UIValue<WindValue> { Type = UIValueType.WindForce, Value = WindManager.Value });
			UIManager.UpdateUIValue (new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores (PlayerNumber.One) });
			UIManager.UpdateUIValue (new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores (PlayerNumber.Two) });
		}

		/// <summary>
		/// Reports the throw and stops the timer, so Update no longer counts this turn down.
		/// </summary>
		public override void BagThrown (GameStateParams stateParams)
		{
			MultiplayerManager.PlayerTossedBag ();
			timerStarted = false;
		}

		/// <summary>
		/// Scores and greys the current player's bag, and disables it on a hole-in. When the player
		/// who did not start has no bags left, it reports the end of the inning and returns false;
		/// otherwise it reports the turn end, switches players and returns true.
		/// </summary>
		public override bool AllBagsStopped (GameStateScoreParams scoreParams)
		{
			scoreParams.Player = CurrentPlayer;
			scoreParams.BagIndex = BagManager.GetCurrentBagIndex (CurrentPlayer);

			StartGameParams param = (StartGameParams)GameManager.GameParams;
			// Rewards are on only when startingPlayer is the local player.
			scoreParams.RewardsEnabled = startingPlayer == param.LocalPlayerNumber;
			scoreParams.Score.Multiplier = scoreScale;
			ScoreManager.AddScore (scoreParams, true);
			UpdateScoreUI (scoreParams);
			DitherBagUI (scoreParams);

			if (scoreParams.Score.IsHoleIn) {
				BagManager.DisableCurrentBag (CurrentPlayer);
			}

			bool bagsLeft = BagManager.HasBagsLeft (CurrentPlayer);

			if (CurrentPlayer != startingPlayer && !bagsLeft) {
				MultiplayerManager.EndOfInning (scoreParams.Score, !bagsLeft);
				return false;
			}

			MultiplayerManager.EndTurn (scoreParams.Score, !bagsLeft);

			SwitchPlayer ();
			return true;
		}

		/// <summary>
		/// Scores a local bag's state change with AddScore(…, false), where AllBagsStopped passes
		/// true, then forwards it to the manager.
		/// </summary>
		public override void BagStateChange (GameStateScoreParams scoreParams)
		{

			StartGameParams param = (StartGameParams)GameManager.GameParams;
			scoreParams.Score.Multiplier = scoreScale;
			ScoreManager.AddScore (scoreParams, false);
			UpdateScoreUI (scoreParams);

			// On a hole-in the local player's bag is disabled, while the remote player's bag only
			// loses its physics.
			if (scoreParams.Score.IsHoleIn && scoreParams.Player == param.LocalPlayerNumber) {
				BagManager.DisableBag (scoreParams.Player, scoreParams.BagIndex);
			}

			if (scoreParams.Score.IsHoleIn && scoreParams.Player != param.LocalPlayerNumber) {
				BagManager.DisablePhysicsOnRemoteBag (scoreParams.BagIndex);
			}

			MultiplayerManager.RemoteBagStateChange (scoreParams);
		}

		void ResetScoresUI ()
		{
			UIManager.UpdateUIValue (new UIValue<ScoreValue> { Type = UIValueType.ResetRoundScore });
		}

		void UpdateScoreUI (GameStateScoreParams scoreParams)
		{
			int uiScoreValue;
			if (scoreParams.Score.IsHoleIn) {
				uiScoreValue = UI_HOLE_IN_SCORE_VALUE;
			} else if (scoreParams.Score.IsOnBoard) {
				uiScoreValue = UI_ON_BOARD_SCORE_VALUE;
			} else {
				uiScoreValue = UI_OFF_BOARD_SCORE_VALUE;
			}
			UIManager.UpdateUIValue (new UIValue<ScoreValue> { Type = UIValueType.SetRoundItemScore,
				Value = new ScoreValue { Player = (int)scoreParams.Player, Index = scoreParams.BagIndex, Score = uiScoreValue } });
		}

		void DitherBagUI (GameStateScoreParams scoreParams)
		{
			UIBagColorValue uiBagColor = new UIBagColorValue ();
			uiBagColor.Player = ((int)scoreParams.Player) + 1;
			uiBagColor.Index = scoreParams.BagIndex;
			uiBagColor.Alpha = UI_BAG_GREY_ALPHA;

			UIManager.UpdateUIValue (new UIValue<UIBagColorValue> { Type = UIValueType.UIBagAlpha,
				Value = uiBagColor });
		}

		/// <summary>
		/// Same scoring as BagStateChange for a change that came from the opponent, but nothing is
		/// forwarded, so it is not sent back.
		/// </summary>
		public void RemoteBagStateChange (GameStateScoreParams scoreParams)
		{

			StartGameParams param = (StartGameParams)GameManager.GameParams;
			scoreParams.Score.Multiplier = scoreScale;
			ScoreManager.AddScore (scoreParams, false);
			UpdateScoreUI (scoreParams);

			if (scoreParams.Score.IsHoleIn && scoreParams.Player == param.LocalPlayerNumber) {
				BagManager.DisableBag (scoreParams.Player, scoreParams.BagIndex);
			}

			if (scoreParams.Score.IsHoleIn && scoreParams.Player != param.LocalPlayerNumber) {
				BagManager.DisablePhysicsOnRemoteBag (scoreParams.BagIndex);
			}
		}

		/// <summary>
		/// Acts only on the local player's turn: it draws new wind, starts the timer, readies a
		/// fresh bag with touch input, then calls TakeTurn with the speed at one decimal, e.g. 3.46
		/// as "3.5".
		/// </summary>
		public override void ProceedWithTurn ()
		{
			StartGameParams param = (StartGameParams)GameManager.GameParams;
			bool localPlayerTurn = CurrentPlayer == param.LocalPlayerNumber;

			if (localPlayerTurn) {
				BagToss.WindForce = WindManager.GenerateWind ().WindForce;
				UIManager.UpdateUIValue (new UIValue<WindValue> { Type = UIValueType.WindForce, Value = WindManager.Value });
				startTime = Time.realtimeSinceStartup;
				timerStarted = true;

				GameObject bag = BagManager.GetNewBag (TypeOfGame, CurrentPlayer);
				BagToss.EnableBag (bag);
				BagToss.TouchEnabled = true;
				MultiplayerManager.TakeTurn (WindManager.Value.WindSpeed.ToString ("0.0"), WindManager.Value.WindIsLeft);
			}
		}

		/// <summary>
		/// BagToss is re-enabled only when the local player starts the inning.
		/// </summary>
		public override void EndOfInning ()
		{
			StartGameParams param = (StartGameParams)GameManager.GameParams;
			ResetScoresUI ();
			CurrentPlayer = startingPlayer;
			BagManager.InitializeBags (param.LocalPlayerNumber);
			if (startingPlayer == param.LocalPlayerNumber) {
				BagToss.TouchEnabled = true;
				BagToss.enabled = true;
			}
		}

		/// <summary>
		/// Stores the bag index that RemotePlayerTossedBag uses and disables BagToss during the
		/// opponent's turn.
		/// </summary>
		public void RemotePlayerTakeTurn (int bagIndex)
		{
			Debug.Log ("[ralriro] RemotePlayerTakeTurn");
			BagManager.CurrentRemoteBagIndex = bagIndex;
			BagToss.ResetCamera ();
			BagToss.enabled = false;
		}

		/// <summary>
		/// Applies the opponent's final bag score. On their last turn, with the local player as
		/// starter, nothing more happens; otherwise players switch, the state moves to NextBag and
		/// BagToss is enabled again.
		/// </summary>
		public void RemotePlayerEndTurn (GameStateScoreParams scoreParams, bool isLastTurn)
		{
			Debug.Log ("[ralriro] RemotePlayerEndTurn");
			ScoreManager.AddScore (scoreParams, true);
			UpdateScoreUI (scoreParams);
			DitherBagUI (scoreParams);

			StartGameParams param = (StartGameParams)GameManager.GameParams;

			if (scoreParams.Score.IsHoleIn) {
				BagManager.DisablePhysicsOnRemoteBag (scoreParams.BagIndex);
			}

			if (isLastTurn && startingPlayer == param.LocalPlayerNumber) {
			} else {
				SwitchPlayer ();
				GameManager.SetGameState (GameState.NextBag);
				BagToss.enabled = true;
			}
		}

		/// <summary>
		/// Needs RemotePlayerTakeTurn to have stored the index first.
		/// </summary>
		public void RemotePlayerTossedBag ()
		{
			BagManager.ShowRemoteBag (BagManager.CurrentRemoteBagIndex);
		}

		public override bool Completed ()
		{

			PlayerNumber otherPlayer = startingPlayer == PlayerNumber.One ? PlayerNumber.Two : PlayerNumber.One;
			PlayerScores startPlayerScores = ScoreManager.GetPlayerScores (startingPlayer);
			PlayerScores otherPlayerScores = ScoreManager.GetPlayerScores (otherPlayer);

			StartGameParams param = (StartGameParams)GameManager.GameParams;
			Debug.Log ("[ralriro] MultiplayerManager.LocalPlayerNumber: " + param.LocalPlayerNumber.ToString());

			// When TwoPlayerZeroSum is true the other player becomes startingPlayer; the scores
			// already read keep the old order, which the symmetric checks below don't mind.
			bool isZeroSum = ScoreManager.TwoPlayerZeroSum (startPlayerScores, otherPlayerScores);
			if (isZeroSum) {
				startingPlayer = otherPlayer;
			}

			UIManager.UpdateUIValue (new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores (PlayerNumber.One) });
			UIManager.UpdateUIValue (new UIValue<PlayerScores> { Type = UIValueType.PlayerScores, Value = ScoreManager.GetPlayerScores (PlayerNumber.Two) });

			int startPlayerScore = startPlayerScores.DisplayScore;
			int otherPlayerScore = otherPlayerScores.DisplayScore;

			// Either score reaching winningScore ends the match in any inning, e.g. 11 under
			// QuickMatch rules.
			if (startPlayerScore >= winningScore || otherPlayerScore >= winningScore) {
				return true;
			}


			// Once maxInnings are played, sudden death ends the game on any lead, and a tie plays on.
			if (ScoreManager.Inning >= maxInnings && SuddenDeath) {
				if (startPlayerScore > otherPlayerScore || otherPlayerScore > startPlayerScore) {
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Judged from the local side: it is a win when the local score reached winningScore, when
		/// gameCompleted is false, or when the local score is higher, and a tie is a loss. The
		/// stats are always the local player's.
		/// </summary>
		public override void GameOver (bool gameCompleted)
		{
			ResetScoresUI ();
			GameStateCompleteParams completeState;

			StartGameParams param = (StartGameParams)GameManager.GameParams;
			PlayerScores localPlayerScores = ScoreManager.GetPlayerScores (param.LocalPlayerNumber);
			int localScore = localPlayerScores.DisplayScore;
			PlayerNumber remotePlayer = param.LocalPlayerNumber == PlayerNumber.One ? PlayerNumber.Two : PlayerNumber.One;
			int remoteScore = ScoreManager.GetPlayerScores (remotePlayer).DisplayScore;


			if (localScore >= winningScore || !gameCompleted) {
				// Won by default. Actually the game shouldn't call game over when someone wins by default.
				completeState = new GameStateCompleteParams (true, false, false);
			} else if (localScore > remoteScore) {
				completeState = new GameStateCompleteParams (true, false, false);
			} else {
				completeState = new GameStateCompleteParams (false, true, false);
			}

			completeState.CompleteState.GameCompleteStats (localScore, 
				localPlayerScores.TotalHoleInCount, 
				localPlayerScores.TotalOnBoardCount, 
				localPlayerScores.MaxConsecutiveHoleIns,
				ScoreManager.Inning);

			if (completeState.CompleteState.Won) {
				// The online wins, the PlayFab "win" statistic read at login.
				int gamesWon = PlayFabAccount.Wins;
				gamesWon++;
				if (gamesWon >= 10) {
					AccountManager.PerformAction (AccountAction.Won10);
				}
				if (gamesWon >= 50) {
					AccountManager.PerformAction (AccountAction.Won50);
				}
				// A shut out means the remote player ended on zero.
				if (remoteScore == 0) {
					AccountManager.PerformAction (AccountAction.ShutOutAchievement);
				}
				PlayerScores pScores = ScoreManager.GetPlayerScores (param.LocalPlayerNumber);
				if (pScores.QualifiesForComeback) {
					AccountManager.PerformAction (AccountAction.ComeBackKidAchievement);
				}
				AccountManager.PerformAction (AccountAction.MultiPlayerGamesWon, new AccountActionParams { NumberStat = gamesWon });
			}
			GameManager.SetGameState (GameState.Complete, completeState);
		}
	}
}
