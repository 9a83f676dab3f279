using UnityEngine;

namespace lanvarex
{
    using ui;
    /// <summary>
    /// This class is the main entry point for account and social related features
    /// that the game will use. This class will call into any of the actions specific
    /// to the platform that are necessary. Other classes wishing to use account specific
    /// or social features should use these methods.
    /// </summary>
    public class AccountManager : ManagerBase
    {
        /// <summary>
        /// Set once in Awake and used by every action, so actions run only after Awake.
        /// </summary>
        private AccountBase account;

        // Use this instead of a singleton
        public UIManager uiManager;

        public AccountBase Account
        {
            get
            {
                return account;
            }
        }

        public int SingleGamesWon { get { return account.SingleGamesWon; } }

        void Awake()
        {
            // Google Play Games is the only account type made here, and sign-in is tried at every
            // start.
            account = new GooglePlayGamesAccount(this);

            // Attempt to login all the time.
            account.Login();
        }

        /// <summary>
        /// The base call runs before the cast, so an action of the wrong type is handled there
        /// before the casts.
        /// </summary>
        public override void PerformAction(object action, ActionParamsBase actionParams)
        {
            // this check forces PerformAction to not be callable inside this class
            base.PerformAction(action, actionParams);
            // Casts to the private overload; passing any other action or params type makes the
            // cast throw.
            PerformAction((AccountAction)action, (AccountActionParams)actionParams);
        }

        private void PerformAction(AccountAction action, AccountActionParams actionParams)
        {
            switch (action)
            {
                case AccountAction.Login:
                    account.Login();
                    break;
                case AccountAction.ShowAchievements:
                    account.ShowAchievements();
                    break;
                case AccountAction.ShowLeaderboards:
                    account.ShowLeaderboards();
                    break;
                case AccountAction.SignOut:
                    account.Logout();
                    break;
                case AccountAction.HatTrickAchievement:
                    // The string identifiers must match those registered with Google Play Games
                    // services.
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_HAT_TRICK");
                    break;
                case AccountAction.DialedInAchievement:
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_DIALED_IN");
                    break;
                case AccountAction.ConsecutiveHoleIns:
                    Account.SubmitScore("YOUR_LEADERBOARD_ID_CONSECUTIVE_HOLE_INS", actionParams.NumberStat);
                    break;
                // Each won-games achievement is a separate action, so the caller decides when its
                // total is reached.
                case AccountAction.Won10:
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_WON_10");
                    break;
                case AccountAction.Won50:
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_WON_50");
                    break;
                case AccountAction.ShutOutAchievement:
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_SHUTOUT");
                    break;
                case AccountAction.ComeBackKidAchievement:
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_COME_BACK_KID");
                    break;
                case AccountAction.MultiPlayerGamesWon:
                    Account.SubmitScore("YOUR_LEADERBOARD_ID_ALL_TIME_PVP", actionParams.NumberStat);
                    Account.IncrementEvent("YOUR_EVENT_ID_ALL_TIME_GAMES_WON");
                    break;
                // Single-player wins go to the same leaderboard and event as multiplayer wins and
                // also unlock the tournament achievement.
                case AccountAction.SinglePlayerGamesWon:
                    Account.SubmitScore("YOUR_LEADERBOARD_ID_ALL_TIME_PVP", actionParams.NumberStat);
                    Account.IncrementEvent("YOUR_EVENT_ID_ALL_TIME_GAMES_WON");
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_TOURNAMENT_WIN");
                    break;
                case AccountAction.GrillinAchievement:
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_GRILLIN");
                    break;
                case AccountAction.HaveAPicnicAchievement:
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_HAVE_A_PICNIC");
                    break;
                case AccountAction.TimeAttackAchievement:
					// NumberStat is the display score from the game over, submitted every time and
					// not only when it is a new high score.
					Account.SubmitScore("YOUR_LEADERBOARD_ID_TIME_ATTACK_HIGH_SCORES", actionParams.NumberStat);
                    Account.UnlockAchievement("YOUR_ACHIEVEMENT_ID_TIME_ATTACK");
                    break;
            }
        }

        public void SetAccountButtonText(string text)
        {
            // uiManager is set in the editor; the account text cannot be shown until it is
            // assigned.
            uiManager.UpdateUIValue(new UIValue<AccountTextValue>
            {
                Type = UIValueType.AccountButtonLabel,
                Value = new AccountTextValue { Text = text }
            });
        }

        public void SetAccountNameLabel(string text)
        {
            uiManager.UpdateUIValue(new UIValue<AccountTextValue>
            {
                Type = UIValueType.AccountNameLabel,
                Value = new AccountTextValue { Text = text }
            });
        }

        /// <summary>
        /// Tells the base class which action enum this manager accepts.
        /// </summary>
        public override System.Type GetActionType()
        {
            return typeof(AccountAction);
        }
    }

    // Passed into the AccountManager's PerformAction. Params
    // are loaded based upon the type requested. Children of this class
    // add more params. This class is for data used locally. Network
    // classes implement their own data loads that are tailored to
    // server needs.
    public class AccountActionParams : ActionParamsBase
    {
        /// <summary>
        /// Number sent with score actions, such as a leaderboard value; actions that do not read it
        /// ignore it.
        /// </summary>
        public int NumberStat { get; set; }
    }
}
