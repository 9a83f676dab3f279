/*
 * Abstract contract for push-notification providers: subclasses supply initialization, token
 * checking, registration, teardown, and pause and per-frame hooks, sharing a manager reference and
 * a token that starts empty.
 */
namespace lanvarex
{
    public abstract class PushAccountBase
    {

        #region properties:protected

        protected PushNotificationManager pushManager;
        protected string pushToken = string.Empty;

        #endregion

        #region methods:public

        public abstract void Initialize();

        public abstract bool CheckToken();

        public abstract void Register();

        public abstract void Destroy();

        public abstract void OnApplicationPause(bool pauseStatus);

        public abstract void Update();

        #endregion

    } // class PushAccountBase

} // namespace lanvarex
