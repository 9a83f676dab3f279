/*
 * Connects to Photon using a PlayFab-issued custom authentication token, matches two players into
 * a room and relays turn data between them through Photon RPCs. Connect starts the flow and
 * Photon's callbacks take over from there. Each callback turns its result into a PhotonEventArgs
 * and hands it to OnPhotonEvent, which updates the UI and picks the next step. On reaching the
 * master server, an inviter creates a named hidden room, an invitee joins it by name, and other
 * players try a random join, creating a visible room when that fails. Once two players share a
 * room, each client moves the GameManager to GamePrep with its own local player number.
 */
using System;
using lanvarex.ui;
using ExitGames.Client.Photon;
using System.Collections;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace lanvarex
{
    public class PhotonManager : Photon.PunBehaviour
    {
        private const string PHOTON_APP_ID = "YOUR_PHOTON_APP_ID";
        /// <summary>
        /// Passed to ConnectUsingSettings as the game version; PUN only puts clients that report
        /// the same version string into the same rooms.
        /// </summary>
        private const string GAME_VERSION = "4.2";
        /// <summary>
        /// Static, so every instance shares it. Only OnConnectedToMaster sets it true; Disconnect
        /// and the ConnectError case set it false. Connect reads it to skip the token request when
        /// a master connection already exists.
        /// </summary>
        private static bool isConnected;

        private UIManager uiManager;
        private GameManager gameManager;

        public static bool IsConnected
        {
            get
            {
                return isConnected;
            }
        }

        /// <summary>
        /// Raised only from the [PunRPC] receivers below, and only for calls that came from the
        /// other client.
        /// </summary>
        public event MultiPlayerEventHandler OnMultiPlayerEvent;

        void Awake()
        {

        }

        /// <summary>
        /// Initialize local 
        /// variables that need
        /// a dependency
        /// from outside 
        /// gameobjects
        /// 
        /// mostly public
        /// ones
        /// </summary>
        /// <param name="uimanager"></param>
        /// <param name="gamemanager"></param>
        public void Initialize(UIManager uimanager, GameManager gamemanager)
        {
            // These references must be set before Connect or any Photon callback runs, because the
            // event handling calls into both managers without checking them.
            uiManager = uimanager;
            gameManager = gamemanager;
        }

        /// <summary>
        /// connect will pass in a set
        /// of authentication credentials from
        /// our servers.  The 3rd party platforms
        /// will then check with our platform 
        /// for auth before allowing a connection
        /// </summary>
        public void Connect()
        {
            // Connecting is reported before the connected check, so the UI shows the connecting
            // message even when no new connection is made.
            PhotonEventArgs evt = new PhotonEventArgs();
            evt.EventType = PhotonEvent.Connecting;
            OnPhotonEvent(this, evt);

            // When already connected, ConnectedToMaster is raised at once, which reruns
            // matchmaking for the current game parameters without a new token request.
            if (isConnected)
            {
                evt = new PhotonEventArgs();
                evt.EventType = PhotonEvent.ConnectedToMaster;
                OnPhotonEvent(this, evt);
            }
            else
            {
                var request = new GetPhotonAuthenticationTokenRequest();
                request.PhotonApplicationId = PHOTON_APP_ID.Trim();
                 
                
                // The token request is asynchronous; on success the Photon connection is started
                // from inside the callback, and Photon's own callbacks report the outcome from
                // there.
                PlayFabClientAPI.GetPhotonAuthenticationToken(request, result =>
                {
                    var token = result.PhotonCustomAuthenticationToken;
                    // Custom authentication sends the PlayFab id as "username" together with the
                    // token. The same id becomes the Photon UserId, which the room options later
                    // publish to the other player.
                    PhotonNetwork.AuthValues = new AuthenticationValues();
                    PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
                    PhotonNetwork.AuthValues.AddAuthParameter("username", PlayFabAccount.PlayFabId);
                    PhotonNetwork.AuthValues.AddAuthParameter("Token", token);
                    PhotonNetwork.AuthValues.UserId = PlayFabAccount.PlayFabId;
                    PhotonNetwork.ConnectUsingSettings(GAME_VERSION);
                    Debug.Log("[ralriro] Connecting to PHOTON pf id: " + PlayFabAccount.PlayFabId);
                }, error =>
                {
                    // A failed token request takes the same ConnectError path as a failed Photon
                    // connection, except that no DisconnectCause is attached.
                    uiManager.DialogueRequest(null);
                    evt = new PhotonEventArgs();
                    evt.EventType = PhotonEvent.ConnectError;
                    OnPhotonEvent(this, evt);
                });
     
            }
        }

        /// <summary>
        /// provides a callback for when
        /// we've successfully connected
        /// to the master
        /// </summary>
        public override void OnConnectedToMaster()
        {
            Debug.Log("[ralriro] Connected to master");

            // The only place the shared connected flag becomes true, so Disconnect and the
            // already-connected shortcut in Connect both depend on this callback having run.
            isConnected = true;

            PhotonEventArgs evt = new PhotonEventArgs();
            evt.EventType = PhotonEvent.ConnectedToMaster;
            OnPhotonEvent(this, evt);
        }

        /// <summary>
        /// Leaves a room
        /// if you are in one
        /// </summary>
        public void LeaveRoom()
        {
            PhotonNetwork.LeaveRoom(true);
        }

        public void Rejoin()
        {
        }

        /// <summary>
        /// Leaves lobby
        /// if you are in one
        /// </summary>
        public void LeaveLobby()
        {
            PhotonNetwork.LeaveLobby();
        }

        /// <summary>
        /// Leaves the room and lobby
        /// and disconnects if
        /// currently connected
        /// </summary>
        public void Disconnect()
        {
            // Does nothing unless the master connection was confirmed. The room and lobby are left
            // before the flag is cleared and the network connection is dropped.
            if (isConnected)
            {
                LeaveRoom();
                LeaveLobby();
                isConnected = false;
                PhotonNetwork.Disconnect();
            }
        }
            

        public void JoinRandomRoom(GameType gameType, GameMode gameMode, SceneName scene)
        {
            Debug.Log("[ralriro] Joining room: " + gameType + ", " + gameMode);

            // The expected properties must match the tog, mog and sog values that CreateRandomRoom
            // publishes to the lobby. A room is only joined when its game type, mode and scene all
            // match and it holds at most two players.
            byte maxPlayers = 2;
            Hashtable expectedCustomRoomProperties = new Hashtable() { { "tog", gameType }, { "mog", gameMode }, { "sog", scene } };

            PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, maxPlayers);
        }

        public void JoinInviteRoom(string invitingPlayerId, string invitedPlayerId)
        {
            // Both sides build the name the same way, so inviting id "A1" and invited id "B2" give
            // "A1_B2" for both the room creator and the joiner.
            var roomName = $"{invitingPlayerId}_{invitedPlayerId}";
            PhotonNetwork.JoinRoom(roomName);

        }

        public void CreateInviteRoom(GameType gameType, GameMode gameMode, string invitingPlayerId, string invitedPlayerId, SceneName scene)
        {
            Debug.Log("[ralriro] Creating invite room: " + gameType + ", " + gameMode);

            // Stores the same three properties as a random room so OnJoinedRoom can read them
            // back. IsVisible is false, so random joins never match this room and it can only be
            // joined by its exact name.
            var expectedCustomRoomProperties = new Hashtable() { { "tog", gameType }, { "mog", gameMode }, { "sog", scene } };
            var lobbyProps = new string[] { "tog", "mog", "sog" };
            var roomOptions = new RoomOptions() { IsVisible = false, MaxPlayers = 2, PublishUserId = true, PlayerTtl = 10000 };
            roomOptions.customRoomProperties = expectedCustomRoomProperties;
            roomOptions.customRoomPropertiesForLobby = lobbyProps;
            var roomName = $"{invitingPlayerId}_{invitedPlayerId}";
            Debug.Log("[ralriro] Creating room called " + roomName);
            // JoinOrCreateRoom lets the inviter enter the room even if it already exists under
            // that name, while the invitee uses plain JoinRoom and fails if the room is not there
            // yet.
            PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, TypedLobby.Default);
        }

        public void CreateRandomRoom(GameType gameType, GameMode gameMode, SceneName scene)
        {
            Debug.Log("[ralriro] Creating random room: " + gameType + ", " + gameMode);

            var expectedCustomRoomProperties = new Hashtable() { { "tog", gameType }, { "mog", gameMode }, { "sog", scene } };
            var lobbyProps = new string[] { "tog", "mog", "sog" };
            // Unlike the invite room, this room is visible, and its lobby-published properties let
            // later JoinRandomRoom calls with the same game type, mode and scene find it.
            var roomOptions = new RoomOptions() { IsVisible = true, MaxPlayers = 2, PublishUserId = true, PlayerTtl = 10000 };
            roomOptions.customRoomProperties = expectedCustomRoomProperties;
            roomOptions.customRoomPropertiesForLobby = lobbyProps;

            // A null name lets the Photon server generate a unique room name.
            PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default);
        }

        public override void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            // Unlike the token error path, the DisconnectCause is kept here so the ConnectError
            // message can include it.
            uiManager.DialogueRequest(null);

            PhotonEventArgs evt = new PhotonEventArgs();
            evt.EventType = PhotonEvent.ConnectError;
            evt.Cause = cause;
            OnPhotonEvent(this, evt);
        }

        public override void OnConnectedToPhoton()
        {
            // Raised when the socket connection succeeds; matchmaking waits for
            // OnConnectedToMaster instead.
            PhotonEventArgs evt = new PhotonEventArgs();
            evt.EventType = PhotonEvent.ConnectSuccessful;
            OnPhotonEvent(this, evt);
        }

        public override void OnJoinedRoom()
        {
            Debug.Log("[ralriro] onjoinedroom player count: " + PhotonNetwork.playerList.Length);

            // Reads back the tog, mog and sog values written when the room was created, so a
            // joining client learns the game type, mode and scene from the room, not from its own
            // parameters.
            var room = PhotonNetwork.room;
            var roomProps = room.customProperties;
            roomProps.TryGetValue("tog", out var typeOfGame);
            roomProps.TryGetValue("mog", out var modeOfGame);
            roomProps.TryGetValue("sog", out var sceneOfGame);
            Debug.Log("[ralriro] Joined Room TypeOfGame: " + (GameType)typeOfGame + " modeofgame: " + (GameMode)modeOfGame + " scene: " + (SceneName)sceneOfGame);

            // A player count of 1 means this client created the room and must wait for
            // OnPhotonPlayerConnected. A count of 2 means this client joined an occupied room and
            // can start at once.
            if (PhotonNetwork.playerList.Length <= 1)
            {
                var evt = new PhotonEventArgs();
                evt.EventType = PhotonEvent.JoinedRoomWithoutPlayer;

                OnPhotonEvent(this, evt);
            }
            else
            {
                Debug.Log("[ralriro] list of photon players on room join Player : " + PhotonNetwork.playerList[0]);
                Debug.Log("[ralriro] list of photon players on room join Player : " + PhotonNetwork.playerList[1]);
               
                var evt = new PhotonEventArgs();
                evt.EventType = PhotonEvent.JoinedRoomWithPlayer;
                // With at most two players, otherPlayers[0] is the opponent whose name and the
                // room's game settings are passed on.
                evt.PhotonPlayer = PhotonNetwork.otherPlayers[0];
                evt.TypeOfGame = (GameType)typeOfGame;
                evt.ModeOfGame = (GameMode)modeOfGame;
                evt.Scene = (SceneName)sceneOfGame;

                OnPhotonEvent(this, evt);
            }
        }

        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            // A failed random join is routed to the RandomJoinFailed case, which creates a new
            // visible room with the same settings.
            var evt = new PhotonEventArgs();
            evt.EventType = PhotonEvent.RandomJoinFailed;

            OnPhotonEvent(this, evt);
        }

        public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            var evt = new PhotonEventArgs();
            // This callback reports every failed JoinRoom as a failed invitation join, because the
            // invite path is the only caller of JoinRoom here.
            evt.EventType = PhotonEvent.FailedToJoinInvitationRoom;

            OnPhotonEvent(this, evt);
        }

        public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            Debug.Log("CREATE ROOM FAILED");

        }

        /// <summary>
        /// Occurs if another player 
        /// has connected to the current
        /// room
        /// </summary>
        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            Debug.Log("[ralriro] Photon player connected: " + newPlayer.NickName);

            // Hiding the room once an opponent arrives removes it from random matchmaking.
            PhotonNetwork.room.IsVisible = false;

            var evt = new PhotonEventArgs();
            evt.EventType = PhotonEvent.RemotePlayerJoinedRoom;
            evt.PhotonPlayer = newPlayer;

            OnPhotonEvent(this, evt);
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            var evt = new PhotonEventArgs();
            evt.EventType = PhotonEvent.RemotePlayerLeftRoom;
            evt.PhotonPlayer = otherPlayer;

            OnPhotonEvent(this, evt);
        }

        #region CallBackHandlers

        /// <summary>
        /// Handles the 3rd party events
        /// interfces to the UI and GameManagers
        /// </summary>
        void OnPhotonEvent(object sender, PhotonEventArgs e)
        {
            Debug.Log(string.Format("[RALRIRO] - PhotonEvent: {0}, {1}", GetType(), e.EventType));

            // Read once for every event; the cases that depend on the current game type, mode and
            // scene use it.
            var parms = GameManager.GameParams as StartGameParams;
            switch (e.EventType)
            {
                case PhotonEvent.Connecting:
                    PhotonMessage(string.Format(LocalizationText.GetText("PhotonConnecting"), e.Cause));

                    break;
                case PhotonEvent.ConnectError:
                    PhotonMessage(string.Format(LocalizationText.GetText("PhotonConnectError"), e.Cause));

                    // Clears the shared connected flag so the next Connect requests a fresh token
                    // instead of taking the already-connected shortcut.
                    isConnected = false;

                    PlayFabAccount.Status = Status.Pending;

                    // The retry is handed to the UI as a callback on the HealthCheck service
                    // state, so the UI decides when MultiPlayerAction.Retry runs.
                    System.Action action = () => 
                    {
                        Debug.Log("[ralriro] connecterror recovery");
                        uiManager.PerformAction(MultiPlayerAction.Retry);
                    };

                    uiManager.PerformAction(ServiceState.HealthCheck, new ServiceStateParams { GameType = GameType.None, Action = action });
                    RALRIROAnalytics.Event(RCSAEvent.PhotonError, GameType.Online);
                    break;
                case PhotonEvent.ConnectSuccessful:
                    PhotonMessage(LocalizationText.GetText("PhotonConnectSuccess"));

                    break;
                case PhotonEvent.ConnectedToMaster:
                    uiManager.DialogueRequest(null);

                    // Only the OnlineFacebook game type reads StartFacebookGameParams. Comparing
                    // the inviting player's id with the local PlayFab id decides which side
                    // creates the hidden room and which side joins it.
                    if (parms.TypeOfGame == GameType.OnlineFacebook)
                    {
                       var fparm = GameManager.GameParams as StartFacebookGameParams;

                        if (fparm.InvitingPlayer.Id == PlayFabAccount.PlayFabId)
                        {
                            uiManager.DialogueRequest(new DialogueRequest { Type = DialogueType.Full, Title = "Invited Friend", Summary = "Friend invite sent, waiting for them to join.", PrimaryLabel = "Cancel", PrimaryAction = MultiPlayerAction.Cancel });

                            CreateInviteRoom(parms.TypeOfGame, parms.ModeOfGame, fparm.InvitingPlayer.Id, fparm.InvitedPlayer.Id, fparm.Scene);
                        }
                        else 
                        {
                            uiManager.DialogueRequest(new DialogueRequest { Type = DialogueType.Full, Title = "Joining Friend", Summary = "Attempting to join friend.", PrimaryLabel = "Cancel", PrimaryAction = MultiPlayerAction.Cancel });
                            JoinInviteRoom(fparm.InvitingPlayer.Id, fparm.InvitedPlayer.Id);
                        }
                    }
                    else
                    {
                        uiManager.DialogueRequest(new DialogueRequest { Type = DialogueType.Full, Title = "Joining Game", Summary = "Finding an opponent.", PrimaryLabel = "Cancel", PrimaryAction = MultiPlayerAction.Cancel });
                        // Other game types start with a random join; on failure the
                        // RandomJoinFailed case creates the room instead.
                        JoinRandomRoom(parms.TypeOfGame, parms.ModeOfGame, parms.Scene);
                    }
                    break;
                case PhotonEvent.JoiningRoom:
                    PhotonMessage(LocalizationText.GetText("PhotonJoiningRoom"));

                    break;
                case PhotonEvent.CreatingRoom:
                    PhotonMessage(LocalizationText.GetText("PhotonCreatingRoom"));

                    break;
                case PhotonEvent.JoinedRoomWithPlayer:
                    uiManager.DialogueRequest(null);
                    PhotonMessage(LocalizationText.GetText("PhotonJoinedRoomWithPlayer"));

                    // The remote player is listed first and the local player second, matching
                    // local player number Two for the client that joined an existing room.
                    SetMultiPlayerNames(e.PhotonPlayer.NickName, PhotonNetwork.playerName);

                    // Both clients start with player One. The client that joined an occupied room
                    // is Two, and the room creator, handled under RemotePlayerJoinedRoom, is One.
                    gameManager.SetGameState(GameState.GamePrep, new StartGameParams 
                    {
                        TypeOfGame = e.TypeOfGame,
                        ModeOfGame = e.ModeOfGame,
                        Scene = e.Scene,
                        StartingPlayer = PlayerNumber.One,
                        LocalPlayerNumber = PlayerNumber.Two,
                    });

                    break;
                case PhotonEvent.RandomJoinFailed:
 
                    // This reuses the same game parameters that failed to match, so the new room
                    // can be found by the next player searching with them.
                    CreateRandomRoom(parms.TypeOfGame, parms.ModeOfGame, parms.Scene);

                    break;
                case PhotonEvent.JoinedRoomWithoutPlayer:

                    // The room creator only shows a waiting message here; the game starts later
                    // from RemotePlayerJoinedRoom.
                    if (parms.TypeOfGame == GameType.OnlineFacebook)
                    {
                        var fparm = GameManager.GameParams as StartFacebookGameParams;
                        var opponentname = fparm.InvitedPlayer.Name;
                        PhotonMessage(string.Format(LocalizationText.GetText("PhotonSuccessfullyCreatedRoom"), opponentname));

                    }
                    else
                    {
                        PhotonMessage(LocalizationText.GetText("PhotonSuccessfullyJoinedRoom"));
                    }


                    break;
                case PhotonEvent.RemotePlayerJoinedRoom:
                    uiManager.DialogueRequest(null);
                    PhotonMessage(LocalizationText.GetText("PhotonRemotePlayerJoinedRoom"));

                    // This is the room creator's side, so the local name comes first and the local
                    // player number is One.
                    SetMultiPlayerNames(PhotonNetwork.playerName, e.PhotonPlayer.NickName);

                    // The settings are read from the room, as on the joining side, so both clients
                    // use the same values in GamePrep.
                    var room = PhotonNetwork.room;
                    var roomProps = room.customProperties;
                    roomProps.TryGetValue("tog", out var typeOfGame);
                    roomProps.TryGetValue("mog", out var modeOfGame);
                    roomProps.TryGetValue("sog", out var sceneOfGame);

                    gameManager.SetGameState(GameState.GamePrep, new StartGameParams 
                    {
                        StartingPlayer = PlayerNumber.One,

                        TypeOfGame = (GameType)typeOfGame,
                        ModeOfGame = (GameMode)modeOfGame,
                        Scene = (SceneName)sceneOfGame,
                        LocalPlayerNumber = PlayerNumber.One

                    });

                    Debug.Log("[RALRIRO] Remote Player: " + e.PhotonPlayer.NickName);
                    break;
                case PhotonEvent.RemotePlayerLeftRoom:
                    PhotonMessage(string.Format(LocalizationText.GetText("PhotonRemotePlayerLeftRoom"), e.PhotonPlayer.NickName));

                    // The coroutine ends the game and disconnects after a delay, so this message
                    // stays on screen first.
                    StartCoroutine(RemotePlayerLeftRoom());

                    break;
                case PhotonEvent.FailedToJoinInvitationRoom:
                    // The inviting player's name in the failure message comes from the current
                    // game parameters.
                    var fpparm = GameManager.GameParams as StartFacebookGameParams;
                        PhotonMessage(string.Format(LocalizationText.GetText("PhotonFailedToJoinInvitationRoom"), fpparm.InvitingPlayer.Name));

                    RALRIROAnalytics.Event(RCSAEvent.FailedInviteJoin, GameType.Online);
                    break;
            }
        }

        private void PhotonMessage(string message, float timeout = 3f)
        {
            // Every status message goes out as a ConnectionAlert value, with a display time that
            // defaults to 3 seconds.
            uiManager.UpdateUIValue(new UIValue<MessageValue> { Type = UIValueType.ConnectionAlert, Value = new MessageValue { Message = message, Seconds = timeout } });
        }

        private void SetMultiPlayerNames(string player1, string player2)
        {
            // Player1 and Player2 are passed in the order the callers choose, which follows each
            // client's local player number.
            uiManager.UpdateUIValue(new UIValue<PlayersValue> { Type = UIValueType.SetPlayers, Value = new PlayersValue { Player1 = player1, Player2 = player2 } });
        }

#endregion

        /// <summary>
        /// Can be used as
        /// a graceful exit
        /// ends the game
        /// and disconnects
        /// after a short wait
        /// </summary>
        IEnumerator RemotePlayerLeftRoom()
        {
            // The time scale is restored before GameOver and before the wait, because
            // WaitForSeconds runs on scaled time and would never finish at a scale of 0.
            Time.timeScale = 1f;

            // GameOver is only requested when a game is running; the disconnect below runs either
            // way.
            if (gameManager.CurrentGame != null)
                gameManager.SetGameState(GameState.GameOver);

            // The 3-second wait matches the default display time of the PhotonMessage shown just
            // before this coroutine starts.
            yield return new WaitForSeconds(3);

            // This checks the connected flag again after the wait, since a disconnect may already
            // have happened during it.
            if (IsConnected)
            {
                Disconnect();
            }
        }

        #region RPC Calls

        /// <summary>
        /// Each receiver takes the sending PhotonPlayer first. The senders target All, so the
        /// sender also receives its own call, and the isLocal check lets only the opponent raise
        /// OnMultiPlayerEvent.
        /// </summary>
        [PunRPC]
        void CallEmote(PhotonPlayer player, int emoteIndex)
        {
            //do not respond to your own rpc call
            if (player.isLocal)
            {
                return;
            }
            // The emote index is forwarded unchanged in the Index field.
            OnMultiPlayerEvent(this, new MultiPlayerEventArgs { EventType = MultiPlayerEvent.CallEmote, Index = emoteIndex });
        }

        [PunRPC]
        void TakeTurn(PhotonPlayer player, int bagIndex, string windSpeed, bool isLeft)
        {
            //do not respond to your own rpc call
            if (player.isLocal)
            {
                return;
            }
            // Wind speed is sent as a string together with its direction flag, and both are
            // forwarded to the listener unchanged.
            OnMultiPlayerEvent(this, new MultiPlayerEventArgs { EventType = MultiPlayerEvent.RemotePlayerTakeTurn, BagIndex = bagIndex, WindSpeed = windSpeed, WindIsLeft = isLeft });
        }

        [PunRPC]
        void EndTurn(PhotonPlayer player, bool isHoleIn, bool isLive, bool isOnBoard, int playerNumber, int bagIndex, bool isLastTurn)
        {
            //do not respond to your own rpc call
            if (player.isLocal)
            {
                return;
            }
            // The player number travels as an int because RPC arguments are serialized, and it is
            // cast back to PlayerNumber on receipt.
            OnMultiPlayerEvent(this, new MultiPlayerEventArgs { EventType = MultiPlayerEvent.RemotePlayerEndTurn, IsHoleIn = isHoleIn, IsLive = isLive, IsOnBoard = isOnBoard, PlayerNumber = (PlayerNumber)playerNumber, BagIndex = bagIndex, IsLastTurn = isLastTurn });
        }

        [PunRPC]
        void RemoteBagStateChange(PhotonPlayer player, bool isHoleIn, bool isLive, bool isOnBoard, int playerNumber, int bagIndex)
        {
            //do not respond to your own rpc call
            if (player.isLocal)
            {
                return;
            }
            OnMultiPlayerEvent(this, new MultiPlayerEventArgs { EventType = MultiPlayerEvent.RemoteBagStateChange, IsHoleIn = isHoleIn, IsLive = isLive, IsOnBoard = isOnBoard, PlayerNumber = (PlayerNumber)playerNumber, BagIndex = bagIndex });
        }

        [PunRPC]
        void EndOfInning(PhotonPlayer player, bool isHoleIn, bool isLive, bool isOnBoard, int playerNumber, int bagIndex, bool isLastTurn)
        {
            //do not respond to your own rpc call
            if (player.isLocal)
            {
                return;
            }

            OnMultiPlayerEvent(this, new MultiPlayerEventArgs { EventType = MultiPlayerEvent.EndOfInning, IsHoleIn = isHoleIn, IsLive = isLive, IsOnBoard = isOnBoard, PlayerNumber = (PlayerNumber)playerNumber, BagIndex = bagIndex, IsLastTurn = isLastTurn });

        }

        [PunRPC]
        void Rematch(PhotonPlayer player)
        {
            //do not respond to your own rpc call
            if (player.isLocal)
            {
                return;
            }
            Debug.Log("[ralriro] RPC CALLED REMATCH");

            OnMultiPlayerEvent(this, new MultiPlayerEventArgs { EventType = MultiPlayerEvent.RemotePlayerRematch });
        }

        [PunRPC]
        void PlayerTossedBag(PhotonPlayer player)
        {
            //do not respond to your own rpc call
            if (player.isLocal)
            {
                return;
            }
            Debug.Log("[ralriro] RPC CALLED");

            OnMultiPlayerEvent(this, new MultiPlayerEventArgs { EventType = MultiPlayerEvent.RemotePlayerTossedBag });
        }


        /// <summary>
        /// These functions are setup
        /// as an API for the
        /// server and the UI to
        /// make calls much easier
        /// </summary>
        public void CallEmote(int emoteIndex)
        {
            Debug.Log("[ralriro] RPC CALL: Taking Turn");
            // The string names the receiving method. Because PhotonNetwork.player is sent first,
            // the call reaches the [PunRPC] overload that takes a PhotonPlayer, not this wrapper.
            photonView.RPC("CallEmote", PhotonTargets.All, PhotonNetwork.player,emoteIndex);
        }
        public void TakeTurn(int bagIndex, string windSpeed, bool isLeft)
        {
            Debug.Log("[ralriro] RPC CALL: Taking Turn");
            // Each wrapper sends the same values its receiver forwards, with the local player
            // added first so the local copy of the call can be ignored.
            photonView.RPC("TakeTurn", PhotonTargets.All, PhotonNetwork.player, bagIndex, windSpeed, isLeft);
        }

        public void EndTurn(bool isHoleIn, bool isLive, bool isOnBoard, int playerNumber, int bagIndex, bool isLastTurn)
        {
            Debug.Log("[ralriro] RPC CALL: Ending Turn");
            photonView.RPC("EndTurn", PhotonTargets.All, PhotonNetwork.player, isHoleIn, isLive, isOnBoard, playerNumber, bagIndex, isLastTurn);
        }

        public void RemoteBagStateChange(bool isHoleIn, bool isLive, bool isOnBoard, int playerNumber, int bagIndex)
        {
            Debug.Log("[ralriro] RPC CALL: Bag State Change");
            photonView.RPC("RemoteBagStateChange", PhotonTargets.All, PhotonNetwork.player, isHoleIn, isLive, isOnBoard, playerNumber, bagIndex);
        }

        public void EndOfInning(bool isHoleIn, bool isLive, bool isOnBoard, int playerNumber, int bagIndex, bool isLastTurn)
        {
            Debug.Log("[ralriro] RPC CALL: Ending Inning");
            photonView.RPC("EndOfInning", PhotonTargets.All, PhotonNetwork.player, isHoleIn, isLive, isOnBoard, playerNumber, bagIndex, isLastTurn);
        }

        public void Rematch()
        {
            Debug.Log("[ralriro] RPC CALL: Rematch");
            photonView.RPC("Rematch", PhotonTargets.All, PhotonNetwork.player);
        }

        public void PlayerTossedBag()
        {
            Debug.Log("[ralriro] RPC CALL: Player Tossed Bag");
            photonView.RPC("PlayerTossedBag", PhotonTargets.All, PhotonNetwork.player);
        }

        #endregion

        #region Action Handler

        public void PerformAction(object action)
        {
            // Both public overloads cast the untyped action to PhotonAction and pass the result
            // on. Passing any other type throws an InvalidCastException.
            PerformAction((PhotonAction)action, null);
        }

        public void PerformAction(object action, ActionParamsBase actionParams)
        {
            PerformAction((PhotonAction)action, (PhotonParams)actionParams);
        }

        private void PerformAction(PhotonAction action, PhotonParams actionParams)
        {
            // Only Connect and Disconnect are handled, and other PhotonAction values are ignored.
            // The params argument is accepted but not read.
            switch (action)
            {
                case PhotonAction.Connect:
                    Connect();

                    break;
                case PhotonAction.Disconnect:
                    Disconnect();

                    break;
            }
        }

        public Type GetActionType()
        {
            // Reports PhotonAction as the enum type that PerformAction accepts.
            return typeof(PhotonAction);
        }
        #endregion
    }

    #region EventHandlers

    /// <summary>
    /// Has no fields of its own; it exists so PerformAction can cast its params argument to a
    /// Photon-specific type.
    /// </summary>
    public class PhotonParams : ActionParamsBase
    {

    }

    public class PhotonEventArgs : EventArgs
    {

        /// <summary>
        /// Only the fields that suit the event type are filled. TypeOfGame, ModeOfGame and Scene
        /// are set only for JoinedRoomWithPlayer, and Cause is set only when the Photon connection
        /// itself fails.
        /// </summary>
        public PhotonEvent EventType { get; set; }
        public PhotonPlayer PhotonPlayer { get; set; }
        public GameType TypeOfGame { get; set; }
        public GameMode ModeOfGame { get; set; }
        public SceneName Scene { get; set; }
        public DisconnectCause Cause { get; set; }

        public string FacebookOpponentName { get; set; }
    }
    #endregion
}
