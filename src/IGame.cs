namespace lanvarex
{
    /// <summary>
    /// The turn hooks GameManager drives every game mode through; GameBase implements it.
    /// </summary>
    public interface IGame
    {
        void Update();

        void StartGame(StartGameParams stateParams);

        void BagThrown(GameStateParams stateParams);

        bool AllBagsStopped(GameStateScoreParams scoreParams);

        void BagStateChange(GameStateScoreParams scoreParams);

        void ProceedWithTurn();

        void EndOfInning();

        void GameOver(bool gameComplete);

        bool Completed();

        void SwitchPlayer();
    }
}
