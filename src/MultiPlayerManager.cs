/*
 * Links the game's online match flow to the Photon networking layer and the UI. Turn, bag, inning,
 * emote and rematch calls from the local game go out through photonManager. Incoming network
 * events arrive at OnMultiPlayerEvent, subscribed in Start, and are applied to CurrentGame, the
 * game state or the UI. References to the other parts are copied from ralriroCore in Awake, so
 * ralriroCore must be set before then, and every other method relies on that step. A rematch
 * starts only after both the local and the remote request have been recorded.
 */
using UnityEngine;
using lanvarex.ui;
using System;

namespace lanvarex
{
    public class MultiplayerManager : ManagerBase {

        /// <summary>
        /// Set by Rematch and by the RemotePlayerRematch event. Both flags are cleared together
        /// once a rematch starts.
        /// </summary>
        bool localPlayerRequestedRematch = false;
        bool remotePlayerRequestedRematch = false;

        public RALRIROCore ralriroCore;
        private GameManager gameManager;
        private BagToss bagToss;
        private PhotonManager photonManager;
        private PlayFabManager playFabManager;
        private BagManager bagManager;
        private SocialManager socialManager;
        private UIManager uiManager;
        private ServiceInitManager serviceInitManager;

        public ScoreManager ScoreManager { get; set; }

        /// <summary>
        /// Must be set before remote turn, bag or toss events arrive, because the handler calls
        /// into it directly.
        /// </summary>
        public MultiPlayerOnlineGame CurrentGame { get; set; }

        /// <summary>
        /// References are taken in Awake so that other components' Start methods can use them.
        /// ralriroCore must be assigned before Awake runs.
        /// </summary>
        void Awake()
        {
            gameManager = ralriroCore.gameManager;
            bagToss = ralriroCore.bagToss;
            photonManager = ralriroCore.photonManager;
            playFabManager = ralriroCore.playFabManager;
            bagManager = ralriroCore.bagManager;
            socialManager = ralriroCore.socialManager;
            uiManager = ralriroCore.uiManager;
            serviceInitManager = ralriroCore.serviceInitManager;
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // quick check to handle issue where game ends, person puts game into background and then brings game back up and photon
            // dies but didnt get the event/disconnect handled correctly
            if (CurrentGame != null) {
                if (pauseStatus) {
                    PhotonHandler.StopFallbackSendAckThread ();
                } else {
                    PhotonHandler.StartFallbackSendAckThread ();
                }
            }
        }

    void Start() {
        // Subscribes here rather than in Awake because photonManager is only assigned in Awake.
        photonManager.OnMultiPlayerEvent += OnMultiPlayerEvent;
    }

    /// <summary>
    /// Shows a timed message in the connection alert slot. The timeout is in seconds and defaults
    /// to 3.
    /// </summary>
    void AlertMessage(string message, float timeout = 3f)
    {
        var messageValue = new MessageValue();
        messageValue.Message = message;
        messageValue.Seconds = timeout;

        uiManager.UpdateUIValue(new UIValue<MessageValue>
            {
                Type = UIValueType.ConnectionAlert,
                Value = messageValue
            }
        );
    }

    /// <summary>
    /// Same as AlertMessage but targets the multiplayer alert slot, which the rematch notices use.
    /// </summary>
    void MultiPlayerMessage(string message, float timeout = 3f)
    {
        var messageValue = new MessageValue();
        messageValue.Message = message;
        messageValue.Seconds = timeout;

        uiManager.UpdateUIValue(new UIValue<MessageValue>
            {
                Type = UIValueType.MultiPlayerAlert,
                Value = messageValue
            }
            );
    }

    /// <summary>
    /// Dispatches one network event by its type. Event types without a case are ignored.
    /// </summary>
    void OnMultiPlayerEvent(object sender, MultiPlayerEventArgs e) {

        Debug.Log("[RALRIRO] - MultiPlayerEvent: " + this.GetType() + ", " + e.EventType);

        MultiPlayerEvent et = e.EventType;

        switch (et) {
        case MultiPlayerEvent.CallEmote:
        {
            uiManager.UpdateUIValue(new UIValue<EmoteValue>
                {
                    Type = UIValueType.Emote,
                    Value = new EmoteValue
                    {
                        Emote = e.Index 
                    }
                }
            );
            break;
        }
        case MultiPlayerEvent.RemotePlayerTakeTurn: 
        {
            // Shows the opponent's wind first, then replays their turn with the bag index they
            // sent, then puts the first other Photon player's nickname in the waiting text.
            uiManager.UpdateUIValue(new UIValue<WindValue>
            {
                Type = UIValueType.RemoteWind,
                Value = new WindValue
                {
                    SWindSpeed = e.WindSpeed,
                    WindIsLeft = e.WindIsLeft
                }
            }
                );

            CurrentGame.RemotePlayerTakeTurn (e.BagIndex); 

            AlertMessage(String.Format( LocalizationText.GetText("WaitingOnOpponent"), PhotonNetwork.otherPlayers[0].NickName));
            break;
        }
        case MultiPlayerEvent.RemotePlayerEndTurn:
        {
            // The score params are rebuilt from the event fields in the same way for end turn, bag
            // change and end of inning.
            CurrentGame.RemotePlayerEndTurn (new GameStateScoreParams (e.IsHoleIn, e.IsLive, e.IsOnBoard, e.PlayerNumber, e.BagIndex, 1), e.IsLastTurn);
            break;
        }
        case MultiPlayerEvent.RemoteBagStateChange:
        {
            CurrentGame.RemoteBagStateChange (new GameStateScoreParams (e.IsHoleIn, e.IsLive, e.IsOnBoard, e.PlayerNumber, e.BagIndex, 1));
            break;
        }
        case MultiPlayerEvent.EndOfInning: 
        {
            // Handled like RemotePlayerEndTurn, and then the game state also moves to EndOfInning.
            CurrentGame.RemotePlayerEndTurn (new GameStateScoreParams (e.IsHoleIn, e.IsLive, e.IsOnBoard, e.PlayerNumber, e.BagIndex, 1), e.IsLastTurn);
            gameManager.SetGameState (GameState.EndOfInning);
            break;
        }
        case MultiPlayerEvent.RemotePlayerRematch:
        {
            // The flag is set before the check, so if the local player already asked, the rematch
            // starts at once.
            remotePlayerRequestedRematch = true;
            CheckRematchRequests ();
            RALRIROAnalytics.Event (RCSAEvent.RematchRequested, GameType.Online);
            break;
        }
        case MultiPlayerEvent.RemotePlayerTossedBag:
        {
            CurrentGame.RemotePlayerTossedBag ();
            break;
        }
        }
    }

    public void StopGame()
    {
        photonManager.PerformAction(PhotonAction.Disconnect);
    }

    public void RetryConnection() {
            photonManager.PerformAction(PhotonAction.Connect);
    }

    /// <summary>
    /// Connects to Photon only when PlayFab reports both logged in and connected. Otherwise the UI
    /// runs a service health check, and its recovery action asks the UI to retry.
    /// </summary>
    public void CreateMatch() {
        Action connectAction = () => {
            photonManager.PerformAction(PhotonAction.Connect);
        };

        bool noAuth = !(PlayFabAccount.IsLoggedIn && PlayFabAccount.IsConnected);

        if (noAuth)
        {
            Action connectErrorRecovery = () => {
                Debug.Log("[ralriro] connecterror recovery");
                uiManager.PerformAction(MultiPlayerAction.Retry);
            };

            uiManager.PerformAction(ServiceState.HealthCheck,
                new ServiceStateParams
                {
                    GameType = GameType.None,
                    Action = connectErrorRecovery
                }
            );
        }
        else {
            connectAction();
        }
    }

    // call local + remote player to do emote and trigger VO
    void EmoteCall(Emote emote) {
        // The emote enum is sent over the network as its integer value.
        photonManager.CallEmote ((int)emote);
    }

    public void PlayerTossedBag() {
        photonManager.PlayerTossedBag ();
    }

    public void EndTurn(PlayerScore playerScore, bool isLastTurn) {
        // GameParams must hold StartGameParams here, because its local player number selects both
        // the player sent and the bag index.
        var startGameParams = GameManager.GameParams as StartGameParams;

        Debug.Log ("[ralriro] is last turn? " + isLastTurn);

        photonManager.EndTurn(playerScore.IsHoleIn, playerScore.IsLive, playerScore.IsOnBoard, (int)startGameParams.LocalPlayerNumber, bagManager.GetCurrentBagIndex(startGameParams.LocalPlayerNumber), isLastTurn);
    }

    public void RemoteBagStateChange(GameStateScoreParams playerScore) {
        // Unlike EndTurn, the player and bag come from the given params rather than from the local
        // player.
        photonManager.RemoteBagStateChange(playerScore.Score.IsHoleIn, playerScore.Score.IsLive, playerScore.Score.IsOnBoard, (int)playerScore.Player, playerScore.BagIndex);
    }

    public void TakeTurn(string windSpeed, bool isLeft) {
        var startGameParams = GameManager.GameParams as StartGameParams;
        photonManager.TakeTurn(bagManager.GetCurrentBagIndex(startGameParams.LocalPlayerNumber), windSpeed, isLeft);
    }

    public void EndOfInning(PlayerScore playerScore, bool isLastTurn)
    {
        var startGameParams = GameManager.GameParams as StartGameParams;
        photonManager.EndOfInning(playerScore.IsHoleIn, playerScore.IsLive, playerScore.IsOnBoard, (int)startGameParams.LocalPlayerNumber, bagManager.GetCurrentBagIndex(startGameParams.LocalPlayerNumber), isLastTurn);
    }

    public void Rematch()
    {
        MultiPlayerMessage("Waiting for other player to accept rematch.");
        photonManager.Rematch();
        // The flag is set after the request is sent, and the check runs last, so an earlier remote
        // request starts the rematch right away.
        localPlayerRequestedRematch = true;
        CheckRematchRequests();
    }

    void CheckRematchRequests()
    {
        if (localPlayerRequestedRematch && remotePlayerRequestedRematch)
        {   
            // Restarts with the same GameParams as the finished match, then clears both flags so
            // the next rematch needs two new requests.
            gameManager.SetGameState (GameState.StartGame, GameManager.GameParams);
            localPlayerRequestedRematch = false;
            remotePlayerRequestedRematch = false;
        }
        else if (remotePlayerRequestedRematch && uiManager.currentActiveMenu.menuId == MenuId.EndGame)
        {
            // Only the remote player has asked. The notice appears only while the end game menu is
            // active.
            MultiPlayerMessage("Opponent has requested a rematch.");
        }
    }

    /// <summary>
    /// ManagerBase.PerformAction(object) arrives here with null params. The casts throw if action
    /// is not a MultiPlayerAction or if the params are another ActionParamsBase type. The call
    /// resolves to the typed private overload, not back to this method.
    /// </summary>
    public override void PerformAction (object action, ActionParamsBase actionParams)
        {
            base.PerformAction(action, actionParams);

            PerformAction((MultiPlayerAction) action, (MultiPlayerParams)actionParams);
        }

    void PerformAction(MultiPlayerAction action, MultiPlayerParams actionParams) {

        switch(action) {
            // Cancel and Retry ignore actionParams, so they work through the single-argument
            // PerformAction. Emote reads it.
            case MultiPlayerAction.Cancel:
                StopGame();

                // The disconnect is requested before the main menu found in the scene is shown.
                var mainMenu = FindObjectOfType<MainMenu>();
                mainMenu.Show();
                
                break;

            case MultiPlayerAction.Retry:
                RetryConnection();
                break;

            case MultiPlayerAction.Emote:
                EmoteCall(actionParams.Emote);
                break;
        }
    }

    /// <summary>
    /// Matches the cast applied in PerformAction.
    /// </summary>
    public override Type GetActionType() {
        return typeof(MultiPlayerAction);
    }
}

    /// <summary>
    /// Parameters for MultiPlayerAction.Emote.
    /// </summary>
    public class MultiPlayerParams : ActionParamsBase {
         public Emote Emote { get; set; }
    }
}
