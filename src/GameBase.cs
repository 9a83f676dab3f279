/*
 * Abstract base for a two-player bag-toss game mode. It holds the managers and rule values a mode
 * works with and declares the turn hooks each mode overrides. The modes shown here store their
 * rules in the protected fields, report through UIManager and ScoreManager, and call SwitchPlayer
 * to hand the turn over.
 */
using UnityEngine;

namespace lanvarex
{
    using ui;

    public abstract class GameBase : IGame
    {
        /// <summary>
        /// Tutorial copies winningScore, maxInnings and SuddenDeath from the game rules in its
        /// StartGame, and startingPlayer seeds CurrentPlayer there.
        /// </summary>
        protected int winningScore;
        protected PlayerNumber startingPlayer;
        protected int maxInnings;

        // Local and online games score at a multiplier of 1; the round labels show 3 for a
        // hole-in, 1 on the board, 0 off it, and a scored bag's icon greys to a quarter alpha.
        protected int scoreScale = 1;
        protected const int UI_HOLE_IN_SCORE_VALUE = 3;
        protected const int UI_ON_BOARD_SCORE_VALUE = 1;
        protected const int UI_OFF_BOARD_SCORE_VALUE = 0;
        protected const float UI_BAG_GREY_ALPHA = 0.25f;

        #region Properties
        public BagToss BagToss { get; set; }
        public BagManager BagManager { get; set; }
        public ScoreManager ScoreManager { get; set; }
        public PlayerNumber CurrentPlayer { get; set; }
        public WindManager WindManager { get; set; }
        public GameManager GameManager { get; set; }
        public UIManager UIManager { get; set; }
        public GameType TypeOfGame { get; set; }
        public AccountManager AccountManager { get; set; }
        public int NumBags { get; set; }
        public bool SuddenDeath { get; set; }
        #endregion

        public abstract void Update();

        public abstract void StartGame(StartGameParams stateParams);

        public abstract void BagThrown(GameStateParams stateParams);

        public abstract bool AllBagsStopped(GameStateScoreParams scoreParams);

        public abstract void ProceedWithTurn();

        public abstract void EndOfInning();

        public abstract void GameOver(bool gameComplete);

        public abstract bool Completed();

        public void SwitchPlayer()
        {
            // Any value other than One becomes One, so a Two hands the turn back to One.
            CurrentPlayer = (CurrentPlayer == PlayerNumber.One) ? PlayerNumber.Two : PlayerNumber.One;
        }

        public abstract void BagStateChange(GameStateScoreParams scoreParams);
    }
}
