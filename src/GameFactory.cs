/*
 * Builds the game-mode object for a chosen GameType and gives each one the same set of managers
 * read from the GameManager passed in. Single player and pass-and-play share SinglePlayerGame and
 * differ only in whether the AI plays. Time attack gets eight bags instead of four, and both
 * online types build a MultiPlayerOnlineGame that also receives the multiplayer manager. A type
 * with no case gets null, so callers must handle that.
 */
using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// Holds only the static CreateGame; the empty constructor keeps no state.
    /// </summary>
    public class GameFactory
    {
        public GameFactory()
        {
        }

        /// <summary>
        /// Each call builds a new object. The manager references are read from gameManager at this
        /// moment, so reassigning those properties later does not reach a game that already exists.
        /// </summary>
        public static GameBase CreateGame(GameManager gameManager, GameType gameType)
        {
            Debug.Log("[ralriro] creating game of type: " + gameType);

            switch(gameType)
            {
                case GameType.SinglePlayer:
                    // Same type as pass-and-play; only UseAI differs.
                    var singleplayer = new SinglePlayerGame
                    {
                        BagManager = gameManager.BagManager,
                        BagToss = gameManager.BagToss,
                        ScoreManager = gameManager.ScoreManager,
                        WindManager = gameManager.WindManager,
                        AccountManager = gameManager.AccountManager,
                        GameManager = gameManager,
                        UIManager = gameManager.UIManager,
                        UseAI = true,
                        NumBags = 4,
                        TypeOfGame = gameType
                    };
                    return singleplayer;
                case GameType.Tutorial:
                    // Configured exactly like single player except for its type.
                    var tutorial = new Tutorial
                    {
                        BagManager = gameManager.BagManager,
                        BagToss = gameManager.BagToss,
                        ScoreManager = gameManager.ScoreManager,
                        WindManager = gameManager.WindManager,
                        AccountManager = gameManager.AccountManager,
                        GameManager = gameManager,
                        UIManager = gameManager.UIManager,
                        UseAI = true,
                        NumBags = 4,
                        TypeOfGame = gameType
                    };
                    return tutorial;
                case GameType.PassAndPlay:
                    var passandplay = new SinglePlayerGame
                    {
                        BagManager = gameManager.BagManager,
                        BagToss = gameManager.BagToss,
                        ScoreManager = gameManager.ScoreManager,
                        WindManager = gameManager.WindManager,
                        AccountManager = gameManager.AccountManager,
                        GameManager = gameManager,
                        UIManager = gameManager.UIManager,
                        UseAI = false,
                        NumBags = 4,
                        TypeOfGame = gameType
                    };
                    return passandplay;
                case GameType.TimeAttack:
                    // UseAI is left unset here, and NumBags is 8.
                    var timeattack = new TimeAttackGame
                    {
                        BagManager = gameManager.BagManager,
                        BagToss = gameManager.BagToss,
                        ScoreManager = gameManager.ScoreManager,
                        WindManager = gameManager.WindManager,
                        AccountManager = gameManager.AccountManager,
                        GameManager = gameManager,
                        UIManager = gameManager.UIManager,
                        NumBags = 8,
                        TypeOfGame = gameType
                    };
                    return timeattack;
                case GameType.Online:
                    // Online and OnlineFacebook are built identically apart from TypeOfGame.
                    var online = new MultiPlayerOnlineGame
                    {
                        BagManager = gameManager.BagManager,
                        BagToss = gameManager.BagToss,
                        ScoreManager = gameManager.ScoreManager,
                        WindManager = gameManager.WindManager,
                        AccountManager = gameManager.AccountManager,
                        GameManager = gameManager,
                        UIManager = gameManager.UIManager,
                        MultiplayerManager = gameManager.MultiplayerManager,
                        NumBags = 4,
                        TypeOfGame = gameType,
                    };
                    return online;
                case GameType.OnlineFacebook:
                    var onlinefacebook = new MultiPlayerOnlineGame
                    {
                        BagManager = gameManager.BagManager,
                        BagToss = gameManager.BagToss,
                        ScoreManager = gameManager.ScoreManager,
                        WindManager = gameManager.WindManager,
                        AccountManager = gameManager.AccountManager,
                        GameManager = gameManager,
                        UIManager = gameManager.UIManager,
                        MultiplayerManager = gameManager.MultiplayerManager,
                        NumBags = 4,
                        TypeOfGame = gameType,
                    };
                    return onlinefacebook;
            }
            // Reached for any GameType without a case above; the log line still records the
            // requested type.
            return null;
        }
    }
}
