using System.Collections.Generic;
using UnityEngine;

using lanvarex.ui;

namespace lanvarex
{
    /// <summary>
    /// The composition root the main scene carries: holds every manager, hands each its
    /// dependencies, counts launches and opens the first screen, the tutorial on the very first
    /// launch and the main menu with the ticker after that.
    /// </summary>
    public class RALRIROCore : MonoBehaviour
    {
        public GameManager gameManager;
        public BagToss bagToss;
        public BagManager bagManager;
        public UIManager uiManager;
        public MultiplayerManager multiplayerManager;
        public PhotonManager photonManager;
        public PlayFabManager playFabManager;
        public SocialManager socialManager;
        public PushNotificationManager pushNotificationManager;
        public ServiceInitManager serviceInitManager;
        public AccountManager accountManager;
        public SceneDirector sceneDirector;
        public SoundManager soundManager;
        public IAPManager iapManager;
        public AdsManager adsManager;
        public CustomizeManager customizeManager;
        public SettingsManager settingsManager;

        private UnityIAP unityIAP;

        /// <summary>
        /// Kept in PlayerPrefs under "GamesWon", so it holds across launches.
        /// </summary>
        public static int GamesWon
        {
            get { return PlayerPrefs.GetInt("GamesWon", 0); }
            set { PlayerPrefs.SetInt("GamesWon", value); }
        }

        /// <summary>
        /// Kept in PlayerPrefs under "TimeAttackHighScore".
        /// </summary>
        public static int TimeAttackHighScore
        {
            get { return PlayerPrefs.GetInt("TimeAttackHighScore", 0); }
            set { PlayerPrefs.SetInt("TimeAttackHighScore", value); }
        }

        /// <summary>
        /// Fields the scene left empty are found on this object or in the scene. The managers read
        /// these fields in their own Awake, so this Awake must run first or the scene must fill
        /// them.
        /// </summary>
        void Awake()
        {
            gameManager = Find(gameManager);
            bagToss = Find(bagToss);
            bagManager = Find(bagManager);
            uiManager = Find(uiManager);
            multiplayerManager = Find(multiplayerManager);
            photonManager = Find(photonManager);
            playFabManager = Find(playFabManager);
            socialManager = Find(socialManager);
            pushNotificationManager = Find(pushNotificationManager);
            serviceInitManager = Find(serviceInitManager);
            accountManager = Find(accountManager);
            sceneDirector = Find(sceneDirector);
            soundManager = Find(soundManager);
            iapManager = Find(iapManager);
            adsManager = Find(adsManager);
            customizeManager = Find(customizeManager);
            settingsManager = Find(settingsManager);
            if (settingsManager == null)
            {
                settingsManager = gameObject.AddComponent<SettingsManager>();
            }

            if (gameManager.ralriroCore == null) gameManager.ralriroCore = this;
            if (bagToss.ralriroCore == null) bagToss.ralriroCore = this;
            if (bagManager.ralriroCore == null) bagManager.ralriroCore = this;
            if (multiplayerManager.ralriroCore == null) multiplayerManager.ralriroCore = this;
            if (socialManager.ralriroCore == null) socialManager.ralriroCore = this;
            if (pushNotificationManager.ralriroCore == null) pushNotificationManager.ralriroCore = this;
            if (accountManager.uiManager == null) accountManager.uiManager = uiManager;
            if (customizeManager.uiManager == null) customizeManager.uiManager = uiManager;
            if (settingsManager.uiManager == null) settingsManager.uiManager = uiManager;

            // Every action enum reaches its manager only through this list.
            List<ManagerBase> responders = new List<ManagerBase>();
            if (uiManager.actionResponders != null)
            {
                responders.AddRange(uiManager.actionResponders);
            }
            ManagerBase[] managers = { gameManager, sceneDirector, serviceInitManager, playFabManager, socialManager, pushNotificationManager,
                multiplayerManager, accountManager, iapManager, adsManager, customizeManager, settingsManager };
            foreach (ManagerBase manager in managers)
            {
                if (manager != null && !responders.Contains(manager))
                {
                    responders.Add(manager);
                }
            }
            uiManager.actionResponders = responders.ToArray();

            sceneDirector.Initialize(gameManager, uiManager);
            serviceInitManager.Initialize(pushNotificationManager, socialManager, playFabManager, uiManager);
            playFabManager.Initialize(uiManager, photonManager, serviceInitManager, pushNotificationManager, socialManager);
            photonManager.Initialize(uiManager, gameManager);
            unityIAP = new UnityIAP(iapManager, uiManager);
            iapManager.Initialize(uiManager, unityIAP);

            // AdsManager and PlayFabManager read the count: 1 is the first launch.
            int loginCount = PlayerPrefs.GetInt("LoginCount", 0) + 1;
            PlayerPrefs.SetInt("LoginCount", loginCount);
            PlayerPrefs.Save();
            RALRIROUtils.Log("Launch " + loginCount + ", games won " + GamesWon + ", time attack high score " + TimeAttackHighScore, RALRIROColor.white);
        }

        /// <summary>
        /// Runs after every Awake, so UIManager has hidden the menus and the services exist. On the
        /// first launch the tutorial starts once login has finished, under its loading dialogue.
        /// </summary>
        void Start()
        {
            if (PlayerPrefs.GetInt("LoginCount", 0) == 1)
            {
                serviceInitManager.Login(StartTutorial);
            }
            else
            {
                serviceInitManager.Login();
                ShowStartMenu();
            }
        }

        private void ShowStartMenu()
        {
            uiManager.currentActiveMenu.Show();
            foreach (MenuBase menu in uiManager.menus)
            {
                if (menu.menuId == MenuId.Ticker)
                {
                    menu.Show();
                }
            }
        }

        private void StartTutorial()
        {
            RALRIROUtils.Log("First launch, starting the tutorial", RALRIROColor.white);
            uiManager.PerformAction(GameState.StartGame, new StartGameParams
            {
                TypeOfGame = GameType.Tutorial,
                ModeOfGame = GameMode.Standard,
                Scene = SceneName.BackyardBBQ,
                StartingPlayer = PlayerNumber.One,
                LocalPlayerNumber = PlayerNumber.One
            });
        }

        private T Find<T>(T current) where T : Component
        {
            if (current != null)
            {
                return current;
            }
            T found = GetComponent<T>();
            if (found == null)
            {
                found = FindObjectOfType<T>();
            }
            return found;
        }
    }
}
