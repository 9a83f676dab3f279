// Stand-in for the game's PlayFab title (the service's server side): accounts, names, statistics, catalog, inventory, title data and cloud scripts, answered over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class PlayFabTitle
    {
        class Account
        {
            public string PlayFabId;
            public List<string> DeviceIds = new List<string>();
            public string FacebookId;
            public string DisplayName;
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
            public List<JObject> Inventory = new List<JObject>();
            public string PushToken;
            public List<JObject> Notes = new List<JObject>();
            public string PhotonToken;
        }

        class State
        {
            public List<Account> Accounts = new List<Account>();
            public List<JObject> Games = new List<JObject>();
            public int NextId;
        }

        class Seed
        {
            public string Catalog = "Functionalities";
            public Dictionary<string, List<JObject>> Catalogs = new Dictionary<string, List<JObject>>();
            public Dictionary<string, string> TitleData = new Dictionary<string, string>();
            public Dictionary<string, int> StartingCurrency = new Dictionary<string, int>();
        }

        class TitleError : Exception
        {
            public readonly string Code;
            public readonly int Http;
            public TitleError(string code, string message, int http = 400) : base(message) { Code = code; Http = http; }
        }

        readonly Seed seed;
        readonly string stateFile;
        readonly State state;
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        readonly object gate = new object();
        readonly Dictionary<string, Func<Account, JObject, JObject>> methods;
        HttpListener listener;

        public PlayFabTitle(string seedFile, string stateFile)
        {
            seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedFile));
            this.stateFile = stateFile;
            state = File.Exists(stateFile) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(stateFile)) : new State();
            methods = new Dictionary<string, Func<Account, JObject, JObject>>
            {
                ["LoginWithAndroidDeviceID"] = DeviceLogin,
                ["LoginWithFacebook"] = FacebookLogin,
                ["GetAccountInfo"] = AccountInfo,
                ["GetPlayerStatistics"] = Statistics,
                ["LinkAndroidDeviceID"] = LinkDevice,
                ["LinkFacebookAccount"] = LinkFacebook,
                ["UpdateUserTitleDisplayName"] = DisplayName,
                ["GetPlayFabIDsFromFacebookIDs"] = FacebookIds,
                ["GetCatalogItems"] = Catalog,
                ["GetUserInventory"] = Inventory,
                ["PurchaseItem"] = Purchase,
                ["ValidateGooglePlayPurchase"] = ValidateGooglePlay,
                ["GetTitleData"] = TitleData,
                ["GetPhotonAuthenticationToken"] = PhotonToken,
                ["AndroidDevicePushNotificationRegistration"] = PushRegistration,
                ["ExecuteCloudScript"] = CloudScript,
                ["Notes"] = PushNotes,
            };
        }

        // Listens on {httpPrefix}Client/ (e.g. "http://127.0.0.1:7770/") and answers each request on the thread pool.
        public void Start(string httpPrefix)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(httpPrefix.TrimEnd('/') + "/Client/");
            listener.Prefixes.Add(httpPrefix.TrimEnd('/') + "/Push/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { break; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true, Name = "PlayFabTitle" }.Start();
        }

        // Host hook for the Photon relay: whether a token from GetPhotonAuthenticationToken belongs to this account.
        public bool CheckPhotonToken(string playFabId, string token)
        {
            lock (gate)
                return token != null && state.Accounts.Any(a => a.PlayFabId == playFabId && a.PhotonToken == token);
        }

        void Serve(HttpListenerContext context)
        {
            JObject reply;
            int http = 200;
            try
            {
                string method = context.Request.Url.AbsolutePath.TrimEnd('/').Split('/').Last();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                Func<Account, JObject, JObject> handler;
                if (!methods.TryGetValue(method, out handler))
                    throw new TitleError("Unknown", "No such method: " + method, 404);
                JObject request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                lock (gate)
                {
                    Account caller = null;
                    if (!method.StartsWith("Login") && method != "Notes")
                    {
                        string ticket = context.Request.Headers["X-Authorization"];
                        string id;
                        if (ticket == null || !sessions.TryGetValue(ticket, out id))
                            throw new TitleError("NotAuthenticated", "Not logged in or the session has expired", 401);
                        caller = state.Accounts.First(a => a.PlayFabId == id);
                    }
                    reply = new JObject { ["code"] = 200, ["status"] = "OK", ["data"] = handler(caller, request) };
                    File.WriteAllText(stateFile + ".tmp", JsonConvert.SerializeObject(state, Formatting.Indented));
                    File.Move(stateFile + ".tmp", stateFile, true);
                }
            }
            catch (Exception e)
            {
                var error = e as TitleError ?? new TitleError(e is JsonException ? "InvalidParams" : "Unknown", e.Message, e is JsonException ? 400 : 500);
                http = error.Http;
                reply = new JObject { ["code"] = http, ["status"] = ((HttpStatusCode)http).ToString(), ["error"] = error.Code, ["errorMessage"] = error.Message };
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                context.Response.StatusCode = http;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        static string Required(JObject request, string field)
        {
            string value = (string)request[field];
            if (string.IsNullOrEmpty(value))
                throw new TitleError("InvalidParams", field + " is required");
            return value;
        }

        static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        }

        // A Facebook access token names its user: the Facebook id is the part after its last ':' (the whole token if none).
        static string FacebookIdOf(string token)
        {
            string id = token == null ? null : token.Substring(token.LastIndexOf(':') + 1).Trim();
            if (string.IsNullOrEmpty(id))
                throw new TitleError("InvalidFacebookToken", "Invalid Facebook access token", 401);
            return id;
        }

        JObject Login(Account account, bool create)
        {
            bool created = false;
            if (account == null)
            {
                if (!create)
                    throw new TitleError("AccountNotFound", "User not found", 404);
                account = new Account { PlayFabId = (++state.NextId).ToString("X8") + NewToken().Substring(0, 8) };
                foreach (var currency in seed.StartingCurrency)
                    account.VirtualCurrency[currency.Key] = currency.Value;
                state.Accounts.Add(account);
                created = true;
            }
            string ticket = NewToken();
            sessions[ticket] = account.PlayFabId;
            return new JObject { ["PlayFabId"] = account.PlayFabId, ["SessionTicket"] = ticket, ["NewlyCreated"] = created };
        }

        JObject DeviceLogin(Account _, JObject request)
        {
            string device = Required(request, "AndroidDeviceId");
            var account = state.Accounts.FirstOrDefault(a => a.DeviceIds.Contains(device));
            JObject result = Login(account, (bool?)request["CreateAccount"] == true);
            if (account == null)
                state.Accounts.Last().DeviceIds.Add(device);
            return result;
        }

        JObject FacebookLogin(Account _, JObject request)
        {
            string facebookId = FacebookIdOf((string)request["AccessToken"]);
            var account = state.Accounts.FirstOrDefault(a => a.FacebookId == facebookId);
            JObject result = Login(account, (bool?)request["CreateAccount"] == true);
            if (account == null)
                state.Accounts.Last().FacebookId = facebookId;
            return result;
        }

        JObject AccountInfo(Account caller, JObject request)
        {
            string id = (string)request["PlayFabId"] ?? caller.PlayFabId;
            var account = state.Accounts.FirstOrDefault(a => a.PlayFabId == id);
            if (account == null)
                throw new TitleError("AccountNotFound", "User not found", 404);
            return new JObject { ["AccountInfo"] = new JObject { ["PlayFabId"] = account.PlayFabId, ["TitleInfo"] = new JObject { ["DisplayName"] = account.DisplayName } } };
        }

        JObject Statistics(Account caller, JObject request)
        {
            var names = request["StatisticNames"]?.ToObject<List<string>>();
            var list = new JArray();
            foreach (var stat in caller.Statistics)
                if (names == null || names.Contains(stat.Key))
                    list.Add(new JObject { ["StatisticName"] = stat.Key, ["Value"] = stat.Value });
            return new JObject { ["Statistics"] = list };
        }

        JObject LinkDevice(Account caller, JObject request)
        {
            string device = Required(request, "AndroidDeviceId");
            var holder = state.Accounts.FirstOrDefault(a => a.DeviceIds.Contains(device));
            if (holder != null && holder != caller)
            {
                if ((bool?)request["ForceLink"] != true)
                    throw new TitleError("LinkedAccountAlreadyClaimed", "This device is already linked to another account");
                holder.DeviceIds.Remove(device);
            }
            if (!caller.DeviceIds.Contains(device))
                caller.DeviceIds.Add(device);
            return new JObject();
        }

        JObject LinkFacebook(Account caller, JObject request)
        {
            string facebookId = FacebookIdOf((string)request["AccessToken"]);
            bool force = (bool?)request["ForceLink"] == true;
            var holder = state.Accounts.FirstOrDefault(a => a.FacebookId == facebookId);
            if (holder == caller)
                return new JObject();
            if (holder != null && !force)
                throw new TitleError("LinkedAccountAlreadyClaimed", "This Facebook account is already linked to another account");
            if (caller.FacebookId != null && !force)
                throw new TitleError("AccountAlreadyLinked", "This account is already linked to another Facebook account");
            if (holder != null)
                holder.FacebookId = null;
            caller.FacebookId = facebookId;
            return new JObject();
        }

        JObject DisplayName(Account caller, JObject request)
        {
            string name = ((string)request["DisplayName"] ?? "").Trim();
            if (name.Length < 3 || name.Length > 25)
                throw new TitleError("InvalidParams", "The display name must be 3 to 25 characters long");
            if (state.Accounts.Any(a => a != caller && string.Equals(a.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
                throw new TitleError("NameNotAvailable", "Name not available");
            caller.DisplayName = name;
            return new JObject { ["DisplayName"] = name };
        }

        JObject FacebookIds(Account caller, JObject request)
        {
            var ids = request["FacebookIDs"]?.ToObject<List<string>>() ?? new List<string>();
            var pairs = new JArray();
            foreach (string id in ids)
            {
                var account = state.Accounts.FirstOrDefault(a => a.FacebookId == id);
                if (account != null)
                    pairs.Add(new JObject { ["FacebookId"] = id, ["PlayFabId"] = account.PlayFabId });
            }
            return new JObject { ["Data"] = pairs };
        }

        List<JObject> CatalogOf(JObject request)
        {
            string version = (string)request["CatalogVersion"] ?? seed.Catalog;
            List<JObject> items;
            if (!seed.Catalogs.TryGetValue(version, out items))
                items = new List<JObject>();
            foreach (var item in items)
                item["CatalogVersion"] = version;
            return items;
        }

        JObject Catalog(Account caller, JObject request)
        {
            return new JObject { ["Catalog"] = new JArray(CatalogOf(request).Select(i => i.DeepClone())) };
        }

        JObject Inventory(Account caller, JObject request)
        {
            return new JObject { ["Inventory"] = new JArray(caller.Inventory.Select(i => i.DeepClone())), ["VirtualCurrency"] = JObject.FromObject(caller.VirtualCurrency) };
        }

        JObject Grant(Account caller, JObject item, string currency, int price)
        {
            var instance = new JObject
            {
                ["ItemId"] = item["ItemId"],
                ["ItemInstanceId"] = NewToken().Substring(0, 16),
                ["ItemClass"] = item["ItemClass"],
                ["CatalogVersion"] = item["CatalogVersion"],
                ["DisplayName"] = item["DisplayName"],
                ["UnitCurrency"] = currency,
                ["UnitPrice"] = price
            };
            caller.Inventory.Add(instance);
            return instance;
        }

        JObject Purchase(Account caller, JObject request)
        {
            string itemId = Required(request, "ItemId");
            string currency = Required(request, "VirtualCurrency");
            var item = CatalogOf(request).FirstOrDefault(i => (string)i["ItemId"] == itemId);
            if (item == null)
                throw new TitleError("ItemNotFound", "No item " + itemId + " in the catalog");
            int? price = (int?)item["VirtualCurrencyPrices"]?[currency];
            if (price == null)
                throw new TitleError("WrongVirtualCurrency", itemId + " is not sold for " + currency);
            if ((int?)request["Price"] != price)
                throw new TitleError("WrongPrice", itemId + " costs " + price + " " + currency);
            int balance;
            caller.VirtualCurrency.TryGetValue(currency, out balance);
            if (balance < price)
                throw new TitleError("InsufficientFunds", "Not enough " + currency);
            caller.VirtualCurrency[currency] = balance - price.Value;
            return new JObject { ["Items"] = new JArray(Grant(caller, item, currency, price.Value).DeepClone()) };
        }

        // No store to ask here: a receipt naming a product of the catalog grants that item.
        JObject ValidateGooglePlay(Account caller, JObject request)
        {
            string productId;
            try { productId = (string)JObject.Parse(Required(request, "ReceiptJson"))["productId"]; }
            catch (JsonException) { productId = null; }
            var item = CatalogOf(new JObject()).FirstOrDefault(i => (string)i["ItemId"] == productId);
            if (item == null)
                throw new TitleError("InvalidReceipt", "The receipt names no product of the catalog");
            Grant(caller, item, "RM", 0);
            return new JObject();
        }

        JObject TitleData(Account caller, JObject request)
        {
            var keys = request["Keys"]?.ToObject<List<string>>();
            var data = new JObject();
            foreach (var pair in seed.TitleData)
                if (keys == null || keys.Contains(pair.Key))
                    data[pair.Key] = pair.Value;
            return new JObject { ["Data"] = data };
        }

        JObject PhotonToken(Account caller, JObject request)
        {
            caller.PhotonToken = NewToken();
            return new JObject { ["PhotonCustomAuthenticationToken"] = caller.PhotonToken };
        }

        JObject PushRegistration(Account caller, JObject request)
        {
            string token = Required(request, "DeviceToken");
            foreach (var other in state.Accounts.Where(a => a.PushToken == token))
                other.PushToken = null;
            caller.PushToken = token;
            return new JObject();
        }

        // The push service's side of a device, POST /Push/Notes: hands over the notes waiting for the account that registered the token.
        JObject PushNotes(Account _, JObject request)
        {
            string token = Required(request, "DeviceToken");
            var owner = state.Accounts.FirstOrDefault(a => a.PushToken == token);
            var notes = new JArray(owner == null ? new List<JObject>() : owner.Notes);
            owner?.Notes.Clear();
            return new JObject { ["Notes"] = notes };
        }

        JObject CloudScript(Account caller, JObject request)
        {
            string function = (string)request["FunctionName"];
            var args = request["FunctionParameter"] as JObject ?? new JObject();
            string log;
            if (function == "GameState")
            {
                string phase = (string)args["GameState"];
                bool won = (string)args["FlagGroup"] == "True";
                state.Games.Add(new JObject
                {
                    ["PlayFabId"] = caller.PlayFabId,
                    ["GameState"] = phase,
                    ["RoomName"] = args["RoomName"],
                    ["Won"] = phase == "EndGame" ? won : (bool?)null,
                    ["Time"] = DateTime.UtcNow
                });
                if (phase == "EndGame" && won)
                {
                    int wins;
                    caller.Statistics.TryGetValue("win", out wins);
                    caller.Statistics["win"] = wins + 1;
                }
                log = "GameState " + phase + " recorded for " + caller.PlayFabId;
            }
            else if (function == "SendPushNote")
            {
                string friendId = (string)args["friendId"];
                var friend = state.Accounts.FirstOrDefault(a => a.PlayFabId == friendId);
                if (friend == null)
                    throw new TitleError("AccountNotFound", "No account " + friendId, 404);
                // The note is the push payload the device's messaging plug-in hands the game: "default" is the title, which names the inviting player.
                friend.Notes.Add(new JObject { ["default"] = args["title"], ["message"] = args["message"], ["from"] = caller.PlayFabId });
                log = "Note queued for " + friendId;
            }
            else
                throw new TitleError("CloudScriptNotFound", "No cloud script function " + function, 404);
            return new JObject
            {
                ["FunctionName"] = function,
                ["FunctionResult"] = new JObject { ["ok"] = true },
                ["Logs"] = new JArray(new JObject { ["Level"] = "Info", ["Message"] = log })
            };
        }
    }
}
