/*
 * Drives a game session through a single state switch. Each state may build the shared rules, load
 * or unload the game scene, create the current game object, or report the outcome to the UI,
 * analytics and a PlayFab CloudScript. The static params set in the early states are read back by
 * every later state. The expected order is: scene selection or start (which creates the
 * ScoreManager), then SceneLoaded (which creates the game and uses that ScoreManager), then bag
 * events, innings and game over. Turn pauses and the end-game panel are timed with coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

using lanvarex.ui;
using lanvarex;

namespace lanvarex
{

    /// <summary>
    /// Base type for all params passed to SetGameState. GameManager casts it down to the concrete
    /// type each state expects.
    /// </summary>
    public class GameStateParams : ActionParamsBase
    {

    }

    /// <summary>
    /// Describes the game to start. The state machine stores it in the static GameParams, where
    /// later states read the game type, scene and mode.
    /// </summary>
    public class StartGameParams : GameStateParams
    {
        public StartGameParams() { }

        public GameType TypeOfGame { get; set; }
        public GameMode ModeOfGame { get; set; }
        public SceneName Scene { get; set; }
        public PlayerNumber StartingPlayer { get; set; } 
        public PlayerNumber LocalPlayerNumber { get; set; }
        /// <summary>
        /// Each start state overwrites this from RuleFactory using ModeOfGame, so a value set by
        /// the caller does not survive.
        /// </summary>
        public GameRules GameRules { get; set; }
    }

    public class GameRules
    {
        public GameRules() { }

        public int NumBags { get; set; }
        public int WinningScore { get; set; }
        public int MaxInnings { get; set; }
        public bool SuddenDeath { get; set; }
    }

    /// <summary>
    /// Adds the two Facebook players. The StartGame state copies these from the previously stored
    /// params into a new instance.
    /// </summary>
    public class StartFacebookGameParams : StartGameParams
    {
        public StartFacebookGameParams() { }

        public FacebookPlayer InvitingPlayer { get; set; }
        public FacebookPlayer InvitedPlayer { get; set; }
    }

    public class GameStateCompleteParams : GameStateParams
    {
        private GameComplete completeState;

        /// <summary>
        /// All three flags default to false, so a bare construction reports neither a win, a loss
        /// nor a timeout.
        /// </summary>
        public GameStateCompleteParams(bool won = false, bool lost = false, bool outoftime = false)
        {
            completeState = new GameComplete() { Won = won, Lost = lost, OutOfTime = outoftime };
        }
        
        public GameComplete CompleteState { get { return completeState; } }
    }

    public class GameComplete
    {
        public GameComplete() { }

        public bool Won { get; set; }
        public bool Lost { get; set; }
        public bool OutOfTime { get; set; }

        /// <summary>
        /// Copies the end-of-game counters in one call. The Complete state turns each of them into
        /// a string for the end-game metrics panel.
        /// </summary>
        public void GameCompleteStats(int totalScore, int totalHoleins, int totalOnBoard, int maxHoleins, int inning)
        {
            TotalScore = totalScore;
            TotalHoleInCount = totalHoleins;
            TotalOnBoardCount = totalOnBoard;
            MaxConsecutiveHoleIns = maxHoleins;
            Inning = inning;
        }

        public int TotalScore { get; set; }
        public int TotalHoleInCount { get; set; }
        public int TotalOnBoardCount { get; set; }
        public int MaxConsecutiveHoleIns { get; set; }
        public int Inning { get; set; }
    }

    /// <summary>
    /// Carries one bag's scoring result. The Multiplier defaults to 1 in both constructors.
    /// </summary>
    public class GameStateScoreParams : GameStateParams
    {
        private PlayerScore playerScore;

        //Used for passing scoring info to MatchDirector
        public GameStateScoreParams(bool isHoleIn, bool isLive, bool isOnBoard, int multiplier = 1)
        {
            playerScore = new PlayerScore { IsHoleIn = isHoleIn, IsLive = isLive, IsOnBoard = isOnBoard, Multiplier = multiplier };
        }

        //used for passing scoring info to GameManager
        public GameStateScoreParams(bool isHoleIn, bool isLive, bool isOnBoard, PlayerNumber playerNumber, int bagIndex, int multiplier = 1)
        {
            playerScore = new PlayerScore { IsHoleIn = isHoleIn, IsLive = isLive, IsOnBoard = isOnBoard, Multiplier = multiplier };
            Player = playerNumber;
            BagIndex = bagIndex;
        }

        public PlayerScore Score { get { return playerScore; } }
        public int BagIndex { get; set; }
        public PlayerNumber Player { get; set; }
        /// <summary>
        /// Neither constructor sets these two, so they stay false and 0 until the caller assigns
        /// them.
        /// </summary>
        public bool RewardsEnabled { get; set; }
        public int ConsecutiveHoleIns { get; set; }
    }

    /// <summary>
    /// Entry point for game-flow actions: PerformAction and SetGameState both land in the same
    /// switch. It holds the per-session game and score objects between states.
    /// </summary>
    public class GameManager : ManagerBase
    {

        /// <summary>
        /// Assigned outside this class; Awake reads every manager reference from it, so it must be
        /// set before Awake runs.
        /// </summary>
        public RALRIROCore ralriroCore;

        private BagToss bagToss;
        private BagManager bagManager;
        private WindManager windManager;
        private UIManager uiManager;
        private MultiplayerManager multiPlayerManager;
        private PlayFabManager playFabManager;
        private AccountManager accountManager;
        private SceneDirector sceneDirector;
        /// <summary>
        /// Created anew in each GamePrep/StartGame state and shared with the multiplayer manager,
        /// so each start gets fresh scores.
        /// </summary>
        private ScoreManager scoreManager;
        /// <summary>
        /// Non-null only between SceneLoaded and game over or forfeit. Update and the turn methods
        /// rely on it being set.
        /// </summary>
        private GameBase currentGame;

        public BagToss BagToss { get { return bagToss; } }
        public BagManager BagManager { get { return bagManager; } }
        public ScoreManager ScoreManager { get { return scoreManager; } }
        public WindManager WindManager { get { return windManager; } }
        public MultiplayerManager MultiplayerManager { get { return multiPlayerManager; } }
        public UIManager UIManager { get { return uiManager; } }
        public AccountManager AccountManager { get { return accountManager; } }
        public GameBase CurrentGame { get { return currentGame; } }

        static string gameVersion;
        /// <summary>
        /// Static, so the last game's params outlive this instance. Rematch and Forfeit read it
        /// back without new input.
        /// </summary>
        static GameStateParams gameParams { get; set; }
        public static GameStateParams GameParams { get { return gameParams; } }
        public static string GameVersion { get { return gameVersion; } }

        [SerializeField]
        private bool deletePlayerPrefs;

        /// <summary>
        /// Forwards Unity's per-frame tick to the active game. This is skipped while no game
        /// exists.
        /// </summary>
        private void Update()
        {
            if (currentGame != null)
            {
                currentGame.Update();
            }
        }

        /// <summary>
        /// Caches the managers exposed by the core object. The wind manager and score manager are
        /// not set here: they are filled in by the SceneLoaded and StartGame states.
        /// </summary>
        private void Awake()
        {
            bagToss = ralriroCore.bagToss;
            bagManager = ralriroCore.bagManager;
            uiManager = ralriroCore.uiManager;
            multiPlayerManager = ralriroCore.multiplayerManager;
            playFabManager = ralriroCore.playFabManager;
            accountManager = ralriroCore.accountManager;
            sceneDirector = ralriroCore.sceneDirector;

            gameVersion = Application.version;
            Debug.Log("Game Version in GameManager: " + gameVersion);
        }

        public void SetGameState(GameState gameState)
        {
            SetGameState(gameState, null);
        }

        /// <summary>
        /// Every branch except the Pause, Resume and NextBag timing paths casts stateParams to the
        /// type it needs. A wrong type or null makes the following member access throw.
        /// </summary>
        public void SetGameState(GameState gameState, GameStateParams stateParams)
        {
            Debug.Log("[ralriro] GameState." + gameState.ToString());
            switch (gameState)
            {
                //MAIN STATES

                case GameState.SceneSelect:
                    object scenePrimaryAction;

                    StartGameParams sParams = stateParams as StartGameParams;
                    // The rules are rebuilt from the mode and then stored, so the SceneSelect
                    // dialogue receives complete params.
                    sParams.GameRules = RuleFactory.CreateRules(sParams.ModeOfGame);

                    gameParams = sParams;
                    // Picks what the dialogue's primary button triggers. Online starts a match,
                    // OnlineFacebook sends an invite, and any other type starts a local game.
                    switch (sParams.TypeOfGame)
                    {
                        case GameType.Online:
                            scenePrimaryAction = GameState.StartOnlineGame;
                            break;
                        case GameType.OnlineFacebook:
                            scenePrimaryAction = PushAction.SendInvite;
                            break;
                        case GameType.PassAndPlay:
                        default:
                            scenePrimaryAction = GameState.StartGame;
                            break;
                    }

                    uiManager.DialogueRequest(new DialogueRequest()
                    {
                        Type = DialogueType.SceneSelect,
                        PrimaryAction = scenePrimaryAction,
                        PrimaryParams = gameParams
                    });

                    break;

                case GameState.GamePrep:
                case GameState.StartGame:

                    // The score manager is wired to the account and multiplayer managers before
                    // the scene loads. SceneLoaded later calls Initialize on this instance.
                    scoreManager = new ScoreManager();
                    scoreManager.AccountManager = accountManager;
                    multiPlayerManager.ScoreManager = scoreManager;

                    StartGameParams stateStartParams = stateParams as StartGameParams;

                    stateStartParams.GameRules = RuleFactory.CreateRules(stateStartParams.ModeOfGame);

                    Debug.Log("[ralriro] startgame typeofgame from params: " + stateStartParams.TypeOfGame);
                    // For Facebook games, the players come from the params stored earlier (the
                    // SceneSelect or StartFacebookGame state). That stored object must therefore
                    // already be a StartFacebookGameParams. The scene, mode and players from the
                    // new request are merged into a fresh object.
                    if (stateStartParams.TypeOfGame == GameType.OnlineFacebook)
                    {
                        Debug.Log("[ralriro] startgame modeofgame from params: " + stateStartParams.ModeOfGame);
                        stateStartParams.GameRules = RuleFactory.CreateRules(stateStartParams.ModeOfGame);

                        StartFacebookGameParams startFacebookGameParams = gameParams as StartFacebookGameParams;

                        var FBparams = new StartFacebookGameParams()
                        {
                            TypeOfGame = stateStartParams.TypeOfGame,
                            ModeOfGame = stateStartParams.ModeOfGame,
                            Scene = stateStartParams.Scene,
                            GameRules = stateStartParams.GameRules,
                            LocalPlayerNumber = stateStartParams.LocalPlayerNumber,
                            StartingPlayer = stateStartParams.StartingPlayer,
                            InvitedPlayer = startFacebookGameParams.InvitedPlayer,
                            InvitingPlayer = startFacebookGameParams.InvitingPlayer
                        };

                        gameParams = FBparams;
                    }
                    else
                    {
                        gameParams = stateStartParams;
                    }

                    Debug.Log("[ralriro] startgame scene from params: " + stateStartParams.Scene);
                    // The scene is set first and loaded second; loading reads the scene name set
                    // by the first call.
                    sceneDirector.PerformAction(SceneAction.SetGameScene, new SceneParams() { SceneName = stateStartParams.Scene });
                    sceneDirector.PerformAction(SceneAction.LoadGameScene);

                    break;

                case GameState.StartOnlineGame:

                    // Sets the network player name to the first name plus the first character of
                    // the last name. This requires a non-empty last name. Without Facebook login,
                    // the PlayFab display name is used.
                    if (FaceBookAccount.IsLoggedIn)
                    {
                        Debug.Log("[ralriro] PhotonNetwork.playername: " + PhotonNetwork.playerName);
                        Debug.Log("[ralriro] FacebookAccount.ME.name: " + FaceBookAccount.Me.Name);
                        Debug.Log("[ralriro] FacebookAccount.ME.first_name: " + FaceBookAccount.Me.FirstName);

                        PhotonNetwork.playerName = FaceBookAccount.Me.FirstName + " " + FaceBookAccount.Me.LastName[0];
                    }
                    else
                    {
                        PhotonNetwork.playerName = PlayFabAccount.PlayFabDisplayName;
                    }

                    StartGameParams startOnlineGameParams = stateParams as StartGameParams;

                    startOnlineGameParams.GameRules = RuleFactory.CreateRules(startOnlineGameParams.ModeOfGame);
                    gameParams = startOnlineGameParams;

                    // Stores the params before creating the match, so the later SceneLoaded state
                    // finds the right game type and scene.
                    multiPlayerManager.CreateMatch();

                    break;

                case GameState.StartFacebookGame:

                    if (FaceBookAccount.IsLoggedIn)
                    {
                        PhotonNetwork.playerName = FaceBookAccount.Me.FirstName + " " + FaceBookAccount.Me.LastName[0];
                    }
                    else
                    {
                        PhotonNetwork.playerName = PlayFabAccount.PlayFabDisplayName;
                    }

                    StartFacebookGameParams facebookGameParams = stateParams as StartFacebookGameParams;

                    facebookGameParams.GameRules = RuleFactory.CreateRules(facebookGameParams.ModeOfGame);
                    gameParams = facebookGameParams;

                    multiPlayerManager.CreateMatch();

                    break;

                case GameState.SceneLoaded:

                    uiManager.PerformAction(SettingsAction.SetShadows);

                    // The wind manager only exists once the game scene is loaded, so it is fetched
                    // here rather than in Awake.
                    windManager = GameSceneManager.windManager;
                    Debug.Log("[ralriro] windmanager: " + windManager);
                    uiManager.UpdateUIValue(new UIValue<CustomizeValue>()
                    {
                        Type = UIValueType.CustomizeValue,
                        Value = new CustomizeValue() { BoardName = "UPDATE" }
                    });
                    

                    StartGameParams gameStartParams = gameParams as StartGameParams;
                    currentGame = GameFactory.CreateGame(this, gameStartParams.TypeOfGame);
                    // Sizes the scores using the bag count of the game just created, so this line
                    // must follow CreateGame.
                    scoreManager.Initialize(2, currentGame.NumBags);

                    // Both online types tell the server the game started. Only plain Online also
                    // joins the currency match for the scene.
                    if (gameStartParams.TypeOfGame == GameType.Online || gameStartParams.TypeOfGame == GameType.OnlineFacebook)
                    {
                        //Handle currency service independent of game service
                        if (gameStartParams.TypeOfGame == GameType.Online)
                        {
                            var currencyManager = new CurrencyManager();
                            currencyManager.JoinMatch(gameStartParams.Scene);
                        }

                        ServerGameState(GameState.StartGame);
                    }

                    // The game is started before the menu switch and the first turn, so
                    // ProceedWithTurn acts on an initialised game.
                    currentGame.StartGame(gameStartParams);

                    uiManager.UpdateUIValue(new UIValue<GameTypeValue>()
                    {
                        Type = UIValueType.GameType,
                        Value = new GameTypeValue() { GameType = gameStartParams.TypeOfGame }
                    });

                    uiManager.SetActiveMenu(MenuId.Game);

                    UpdateInningUI();
                    ProceedWithTurn();
                    break;

                case GameState.AllBagsStopped:

                    GameStateScoreParams score = stateParams as GameStateScoreParams;

                    // Time attack shows no per-bag fade message. Otherwise one message key is
                    // chosen in order of precedence: hole-in first, then live and on the board,
                    // then not live. A bag that is live but off the board shows nothing.
                    if (currentGame.TypeOfGame != GameType.TimeAttack)
                    {
                        if (score.Score.IsHoleIn)
                        {
                            AutoFadeMessage("ith", 0f, 2f);
                        }
                        else if (score.Score.IsLive && score.Score.IsOnBoard)
                        {
                            AutoFadeMessage("otb", 0f, 2f);
                        }
                        else if (!score.Score.IsLive)
                        {
                            AutoFadeMessage("fb", 0f, 2f);
                        }
                    }

                    StartGameParams startParamsForBags = GameParams as StartGameParams;
                    // A true result continues with the next bag after the NextBag delay. A false
                    // result ends the inning, except in the tutorial, where it forfeits and then
                    // steps the UI back.
                    bool matchIsComplete = currentGame.AllBagsStopped(score);

                    if (matchIsComplete)
                    {
                        SetGameState(GameState.NextBag);
                    }
                    else
                    {
                        if (startParamsForBags.TypeOfGame == GameType.Tutorial)
                        {
                            SetGameState(GameState.Forfeit);
                            uiManager.Back();
                            break;
                        }

                        StartCoroutine(EndOfInning());
                    }

                    break;

                case GameState.BagThrown:
                    currentGame.BagThrown(stateParams);
                    break;

                case GameState.BagStateChange:

                    GameStateScoreParams scoreParams = stateParams as GameStateScoreParams;
                    currentGame.BagStateChange(scoreParams);

                    break;

                case GameState.NextBag:
                    // Time attack moves to the next turn at once; other types wait one second
                    // through PauseNextTurn.
                    if (currentGame.TypeOfGame == GameType.TimeAttack)
                    {
                        ProceedWithTurn();
                        break;
                    }

                    StartCoroutine(PauseNextTurn());
                    break;

                case GameState.GameOver:

                    bagToss.enabled = false;
                    bagManager.DestroyBags();

                    // Tells the game whether it counts as completed. The panel coroutine then
                    // clears the game and unloads the scene after two seconds.
                    currentGame.GameOver(currentGame.Completed());

                    StartCoroutine(ShowEndGamePanel());

                    //Analytics
                    RALRIROAnalytics.Event(RCSAEvent.GameOver, currentGame.TypeOfGame);

                    break;

                case GameState.Pause:
                    bagToss.enabled = false;
                    break;

                case GameState.Resume:
                    uiManager.SetActiveMenu(MenuId.Game);
                    bagToss.enabled = true;
                    break;

                // Online games stop the network session first. Then the bags are removed, the game
                // reference is dropped here and in the multiplayer manager, and the scene is
                // unloaded.
                case GameState.Forfeit:
                    StartGameParams startGameParams = GameParams as StartGameParams;

                    if (startGameParams.TypeOfGame == GameType.OnlineFacebook || startGameParams.TypeOfGame == GameType.Online)
                    {
                        multiPlayerManager.StopGame();
                    }

                    bagToss.enabled = false;
                    bagManager.DestroyBags();

                    currentGame = null;
                    multiPlayerManager.CurrentGame = null;

                    sceneDirector.PerformAction(SceneAction.UnloadGameScene);
                    uiManager.SetActiveMenu(MenuId.Main);
                    break;

                case GameState.EndOfInning:
                    StartCoroutine(EndOfInning());
                    break;

                case GameState.Rematch:

                    StartGameParams startParams = GameParams as StartGameParams;

                    RALRIROAnalytics.Event(RCSAEvent.Rematch, startParams.TypeOfGame);

                    if (startParams.TypeOfGame == GameType.OnlineFacebook || startParams.TypeOfGame == GameType.Online)
                    {
                        multiPlayerManager.Rematch();
                    }
                    else
                    {
                        // Local rematches re-enter StartGame with the stored params. This builds a
                        // new ScoreManager and reloads the scene.
                        SetGameState(GameState.StartGame, GameParams);
                    }
                    break;

                case GameState.Complete:

                    GameStateCompleteParams completeParams = stateParams as GameStateCompleteParams;
                    StartGameParams startParamsForComplete = GameParams as StartGameParams;
                    string textOfComplete = string.Empty;
                    bool winState = false;
                    // A win counts only outside time attack. Time attack always reaches its own
                    // branch, unless Lost is set. For example, in time attack with Won and
                    // OutOfTime true, the text is "Time up!" and winState stays false.
                    if (completeParams.CompleteState.Won && startParamsForComplete.TypeOfGame != GameType.TimeAttack)
                    {
                        winState = completeParams.CompleteState.Won;
                        if (startParamsForComplete.TypeOfGame == GameType.PassAndPlay)
                        {
                            textOfComplete = "Player 1 Wins!";
                        }
                        else
                        {
                            textOfComplete = "You Win!";
                            AutoFadeMessage("youwin",0f,2f);
                        }
                    }
                    else if (completeParams.CompleteState.Lost)
                    {
                        if (startParamsForComplete.TypeOfGame == GameType.PassAndPlay)
                        {
                            textOfComplete = "Player 2 Wins!";
                            
                        }
                        else
                        {
                            textOfComplete = "You Lose!";
                            AutoFadeMessage("youlose", 0f, 2f);
                        }
                    }
                    else if (startParamsForComplete.TypeOfGame == GameType.TimeAttack)
                    {
                        if (completeParams.CompleteState.OutOfTime)
                        {
                            textOfComplete = "Time up!";
                            AutoFadeMessage("outoftime",0f,2f);
                            
                        }
                        else
                        {
                            textOfComplete = "Out of bags!";
                        }
                    }

                    EndGameMetricsValues values = new EndGameMetricsValues()
                    {
                        Score = completeParams.CompleteState.TotalScore.ToString(),
                        Innings = completeParams.CompleteState.Inning.ToString(),
                        InTheHole = completeParams.CompleteState.TotalHoleInCount.ToString(),
                        OnTheBoard = completeParams.CompleteState.TotalOnBoardCount.ToString(),
                        HoleIns = completeParams.CompleteState.MaxConsecutiveHoleIns.ToString(),
                        Winning = textOfComplete
                    };

                    uiManager.UpdateUIValue(new UIValue<EndGameMetricsValues>()
                    {
                        Type = UIValueType.EndGameMetrics,
                        Value = values
                    });

                    

                    // Only online games report the end to the server. The currency match is ended
                    // only for a won plain Online game, and winState is sent as the server flag.
                    if (startParamsForComplete.TypeOfGame == GameType.Online || startParamsForComplete.TypeOfGame == GameType.OnlineFacebook)
                    {
                        //Handle currency service independent of game service
                        if (startParamsForComplete.TypeOfGame == GameType.Online && winState)
                        {
                            var currencyManager = new CurrencyManager();
                            currencyManager.EndMatch(startParamsForComplete.Scene);
                        }

                        ServerGameState(GameState.Complete, winState);
                    }


                    break;

            }
        }

        /// <summary>
        /// Sends a fading message to the UI. Alpha and duration default to 0 and 2 seconds; the
        /// message is passed through as given.
        /// </summary>
        public void AutoFadeMessage(string message, float alpha = 0f, float seconds = 2f)
        {
            uiManager.UpdateUIValue(new UIValue<MessageValue>()
            {
                Type = UIValueType.FadeMessage,
                Value = new MessageValue()
                {
                    Alpha = alpha,
                    Seconds = seconds,
                    Message = message
                }
            });
        }

        /// <summary>
        /// Calls the PlayFab CloudScript function named GameState. Only StartGame and Complete
        /// attach parameters. Complete also sends the flag as the string "True" or "False" together
        /// with the current network room name, so a room must be joined at that point. Failures are
        /// only logged.
        /// </summary>
        void ServerGameState(GameState gameState, bool setFlag = false)
        {
            Debug.Log("[ralriro] Server Gamestate: " + gameState);

            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "GameState",
            };

            switch (gameState)
            {
                case GameState.StartGame:
                    request.FunctionParameter = new { GameState = "StartGame", UserId = PlayFabAccount.PlayFabId };
                    break;

                case GameState.Complete:
                    string flagString;
                    if (setFlag)
                    {
                        flagString = "True";

                    }
                    else
                    {
                        flagString = "False";
                    }

                    request.FunctionParameter = new { GameState = "EndGame", FlagGroup = flagString, UserId = PlayFabAccount.PlayFabId, RoomName = PhotonNetwork.room.Name };
                    break;
            }


            PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
            {
                Debug.Log("[RALRIRO] Successfully set server gamestate " + gameState);
            },
            (error) =>
            {
                Debug.Log(error.ErrorMessage);
            });
        }

        public void SwitchPlayer()
        {
            currentGame.SwitchPlayer();
        }

        /// <summary>
        /// Waits one second of scaled game time before starting the next turn. This gives the
        /// previous throw's result time to show.
        /// </summary>
        IEnumerator PauseNextTurn()
        {
            Debug.Log("[ralriro] PauseNextTurn");
            yield return new WaitForSeconds(1f);
            ProceedWithTurn();
        }

        void ProceedWithTurn()
        {
            RALRIROUtils.Log("proceed with turn", RALRIROColor.white);
            currentGame.ProceedWithTurn();
        }

        /// <summary>
        /// The two-second wait lets the fade message from the Complete state play before the
        /// end-game menu replaces the game UI.
        /// </summary>
        IEnumerator ShowEndGamePanel()
        {
            yield return new WaitForSeconds(2f);

            UIManager.SetActiveMenu(MenuId.EndGame);

            currentGame = null;
            multiPlayerManager.CurrentGame = null;

            sceneDirector.PerformAction(SceneAction.UnloadGameScene);
        }

        /// <summary>
        /// After a one-second pause, it closes the inning in the score manager and clears the bags
        /// and camera. It then checks completion: a finished game goes to GameOver. Otherwise the
        /// game advances the inning, shows it, and the next turn starts after one more second.
        /// </summary>
        IEnumerator EndOfInning(bool remoteCall = false)
        {
            Debug.Log("[ralriro] EndOfInning");
            yield return new WaitForSeconds(1f);

            ScoreManager.EndOfInning();
            bagManager.DestroyBags();
            bagToss.ResetCamera();

            if (currentGame.Completed())
            {
                SetGameState(GameState.GameOver);
            }
            else
            {
                currentGame.EndOfInning();
                UpdateInningUI();
                StartCoroutine(PauseNextTurn());
            }
        }

        /// <summary>
        /// Score manager innings count from zero, so an Inning of 0 is shown as inning 1. Time
        /// attack shows no inning.
        /// </summary>
        void UpdateInningUI()
        {
            if (currentGame.TypeOfGame != GameType.TimeAttack)
            {
                int inning = scoreManager.Inning + 1;
                Debug.Log("[ralriro] inning: " + inning);
                ShowInningUI(inning);
            }
        }

        void ShowInningUI(int inning, float timeout = 3f)
        {
            uiManager.UpdateUIValue(new UIValue<InningValue>()
            {
                Type = UIValueType.Inning,
                Value = new InningValue() { Inning = inning }
            });
        }

        void AlertMessage(string message, float timeout = 3f)
        {
            uiManager.UpdateUIValue(new UIValue<MessageValue>()
            {
                Type = UIValueType.ConnectionAlert,
                Value = new MessageValue() { Message = message, Seconds = timeout }
            });
        }

        /// <summary>
        /// Runs the base handling first, then casts to this manager's enum and params. A params
        /// object of another type throws an invalid cast; null passes through.
        /// </summary>
        public override void PerformAction(object action, ActionParamsBase actionParams)
        {
            base.PerformAction(action, actionParams);
            PerformAction((GameState)action, (GameStateParams)actionParams);
        }

        void PerformAction(GameState action, GameStateParams actionParams)
        {
            SetGameState(action, actionParams);
        }

        /// <summary>
        /// Names GameState as the action enum that this manager's PerformAction accepts.
        /// </summary>
        public override Type GetActionType()
        {
            return typeof(GameState);
        }
    }
}
