// Stand-in for the PlayFab client SDK (PlayFabClientAPI, PlayFabSettings, PlayFabError): posts each call as JSON to the Backend over HTTP and answers on the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
        // Host setting: the Backend's address; calls go to {BackendUrl}/Client/{Method}.
        public static string BackendUrl = "http://127.0.0.1:7770";
        // Host setting: seconds before an unanswered call fails through its error callback.
        public static double RequestTimeoutSeconds = 10;
    }

    public enum PlayFabErrorCode
    {
        Success,
        Unknown,
        ConnectionError,
        JsonParseError,
        /// <summary>
        /// From here on each name takes its position as its number (InvalidParams is 4,
        /// AccountNotFound 6), whereas the SDK numbers these service codes from 1000 (InvalidParams
        /// = 1000, AccountNotFound = 1001). Only the names match the SDK, so compare codes by name,
        /// not by their int value.
        /// </summary>
        InvalidParams,
        NotAuthenticated,
        AccountNotFound,
        InvalidFacebookToken,
        AccountAlreadyLinked,
        LinkedAccountAlreadyClaimed,
        NameNotAvailable,
        ProfaneDisplayName,
        ItemNotFound,
        WrongVirtualCurrency,
        WrongPrice,
        InsufficientFunds,
        InvalidReceipt,
        CloudScriptNotFound
    }

    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
        public object CustomData;

        public string GenerateErrorReport()
        {
            var sb = new StringBuilder(ErrorMessage ?? Error.ToString());
            if (ErrorDetails != null)
                foreach (var detail in ErrorDetails)
                    sb.Append('\n').Append(detail.Key).Append(": ").Append(string.Join(", ", detail.Value));
            return sb.ToString();
        }

        public override string ToString()
        {
            return "PlayFabError(" + Error + ", " + ErrorMessage + ", " + HttpCode + " " + HttpStatus + ")";
        }
    }

    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return PlayFabHttp.SessionTicket != null;
        }

        /// <summary>
        /// The extraHeaders argument is ignored by every call in this class, unlike the SDK, which
        /// adds those headers to the HTTP request.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("LoginWithAndroidDeviceID", request, resultCallback, errorCallback, customData, false);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("LoginWithFacebook", request, resultCallback, errorCallback, customData, false);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("GetAccountInfo", request, resultCallback, errorCallback, customData);
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("GetPlayerStatistics", request, resultCallback, errorCallback, customData);
        }

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("LinkAndroidDeviceID", request, resultCallback, errorCallback, customData);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("LinkFacebookAccount", request, resultCallback, errorCallback, customData);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("UpdateUserTitleDisplayName", request, resultCallback, errorCallback, customData);
        }

        public static void GetPlayFabIDsFromFacebookIDs(GetPlayFabIDsFromFacebookIDsRequest request, Action<GetPlayFabIDsFromFacebookIDsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("GetPlayFabIDsFromFacebookIDs", request, resultCallback, errorCallback, customData);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("GetCatalogItems", request, resultCallback, errorCallback, customData);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("GetUserInventory", request, resultCallback, errorCallback, customData);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("PurchaseItem", request, resultCallback, errorCallback, customData);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("ValidateGooglePlayPurchase", request, resultCallback, errorCallback, customData);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("GetTitleData", request, resultCallback, errorCallback, customData);
        }

        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("GetPhotonAuthenticationToken", request, resultCallback, errorCallback, customData);
        }

        public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("AndroidDevicePushNotificationRegistration", request, resultCallback, errorCallback, customData);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Post("ExecuteCloudScript", request, resultCallback, errorCallback, customData);
        }
    }

    // The transport: HTTP on a background task, answers queued and handed to the callbacks once a frame.
    public static class PlayFabHttp
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static readonly ConcurrentQueue<Action> answers = new ConcurrentQueue<Action>();
        static int pending;
        static PlayFabHttpPump pump;

        internal static string SessionTicket;

        // Host hook: calls sent whose callback has not run yet.
        public static int Pending { get { return Volatile.Read(ref pending); } }

        // Host hook (tests): forgets the session and any answers not yet delivered.
        public static void Reset()
        {
            SessionTicket = null;
            Action dropped;
            while (answers.TryDequeue(out dropped)) { }
            pending = 0;
            pump = null;
        }

        internal static void Post<TResult>(string method, object request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData, bool needsLogin = true)
        {
            EnsurePump();
            Interlocked.Increment(ref pending);
            string ticket = SessionTicket;
            // A call that needs a login and has no session ticket does not throw here. It answers
            // through errorCallback once the queue is drained on a later frame. The SDK instead
            // throws a PlayFabException with this same message at once, before any request goes
            // out.
            if (needsLogin && ticket == null)
            {
                Answer(default(TResult), resultCallback, errorCallback, new PlayFabError
                {
                    HttpCode = 401, HttpStatus = "Unauthorized", Error = PlayFabErrorCode.NotAuthenticated,
                    ErrorMessage = "Must be logged in to call this method", CustomData = customData
                });
                return;
            }
            // Every call goes to BackendUrl, never to the SDK's title-specific playfabapi.com host
            // built from TitleId. TitleId is only sent as the X-TitleId header.
            string url = PlayFabSettings.BackendUrl.TrimEnd('/') + "/Client/" + method;
            string body = JsonConvert.SerializeObject(request ?? new object(), JsonWrapper.Settings);
            var timeout = TimeSpan.FromSeconds(PlayFabSettings.RequestTimeoutSeconds);
            Task.Run(async () =>
            {
                JObject reply = null;
                PlayFabError error = null;
                try
                {
                    using (var cts = new CancellationTokenSource(timeout))
                    using (var message = new HttpRequestMessage(HttpMethod.Post, url))
                    {
                        message.Content = new StringContent(body, Encoding.UTF8, "application/json");
                        if (ticket != null)
                            message.Headers.Add("X-Authorization", ticket);
                        if (PlayFabSettings.TitleId != null)
                            message.Headers.Add("X-TitleId", PlayFabSettings.TitleId);
                        using (var response = await client.SendAsync(message, cts.Token))
                        {
                            string text = await response.Content.ReadAsStringAsync();
                            try { reply = JObject.Parse(text); }
                            catch (JsonException)
                            {
                                error = new PlayFabError { HttpCode = (int)response.StatusCode, HttpStatus = response.ReasonPhrase,
                                    Error = PlayFabErrorCode.JsonParseError, ErrorMessage = "Unreadable answer from " + url };
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    error = new PlayFabError { HttpCode = 503, HttpStatus = "ServiceUnavailable", Error = PlayFabErrorCode.ConnectionError,
                        ErrorMessage = e is OperationCanceledException ? "Request timed out: " + url : "Cannot reach " + url + ": " + e.Message };
                }
                if (error == null && (int?)reply["code"] != 200)
                {
                    PlayFabErrorCode code;
                    if (!Enum.TryParse((string)reply["error"], out code))
                        code = PlayFabErrorCode.Unknown;
                    error = new PlayFabError
                    {
                        HttpCode = (int?)reply["code"] ?? 0,
                        HttpStatus = (string)reply["status"],
                        Error = code,
                        ErrorMessage = (string)reply["errorMessage"],
                        ErrorDetails = reply["errorDetails"]?.ToObject<Dictionary<string, List<string>>>()
                    };
                }
                TResult result = default(TResult);
                if (error == null)
                {
                    try { result = (reply["data"] ?? new JObject()).ToObject<TResult>(JsonSerializer.Create(JsonWrapper.Settings)); }
                    catch (JsonException e)
                    {
                        error = new PlayFabError { HttpCode = 200, Error = PlayFabErrorCode.JsonParseError, ErrorMessage = e.Message };
                    }
                }
                if (error != null)
                    error.CustomData = customData;
                // Only an error carries customData. This stub never sets a successful result's
                // CustomData or Request, both of which the SDK fills in from the call.
                Answer(result, resultCallback, errorCallback, error);
            });
        }

        static void Answer<TResult>(TResult result, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, PlayFabError error)
        {
            answers.Enqueue(() =>
            {
                Interlocked.Decrement(ref pending);
                if (error != null)
                {
                    if (errorCallback != null)
                        errorCallback(error);
                    return;
                }
                var login = result as LoginResult;
                if (login != null)
                    SessionTicket = login.SessionTicket;
                if (resultCallback != null)
                    resultCallback(result);
            });
        }

        // Runs the answers that have arrived, on the calling (main) thread; an exception in one callback is logged and the rest go on.
        internal static void Drain()
        {
            Action answer;
            while (answers.TryDequeue(out answer))
            {
                try { answer(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void EnsurePump()
        {
            if (pump != null && Engine.RootObjects().Contains(pump.gameObject))
                return;
            var go = new GameObject("PlayFabHttp");
            go.hideFlags = HideFlags.HideInHierarchy;
            pump = go.AddComponent<PlayFabHttpPump>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
    }

    public class PlayFabHttpPump : MonoBehaviour
    {
        void Update()
        {
            PlayFabHttp.Drain();
        }
    }
}
