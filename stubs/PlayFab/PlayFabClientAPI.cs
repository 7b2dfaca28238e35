// Stand-in for the PlayFab client SDK (PlayFabClientAPI, PlayFabError): an in-process game server that keeps accounts,
// user data, statistics, the "TC" virtual currency, title data and coupons in playfab-server.json under
// Application.persistentDataPath; every answer arrives on the next frame (Host.Later).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        ConnectionError = 2,
        AccountNotFound = 1001,
        LinkedAccountAlreadyClaimed = 1012,
        CouponCodeNotFound = 1016,
        InvalidVirtualCurrency = 1044,
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
    }

    public static class PlayFabClientAPI
    {
        private const string Currency = "TC";

        /// <summary>The server's saved state.</summary>
        private class ServerData
        {
            public List<Account> Accounts = new List<Account>();
            public Dictionary<string, string> TitleData = new Dictionary<string, string>();
            /// <summary>Coupon code to the TC it grants; each code is redeemed once.</summary>
            public Dictionary<string, int> Coupons = new Dictionary<string, int>();
        }

        private class Account
        {
            public string PlayFabId;
            public List<string> AndroidDeviceIds = new List<string>();
            public List<string> CustomIds = new List<string>();
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        }

        private static string loggedInId;

        public static bool IsClientLoggedIn()
        {
            return loggedInId != null;
        }

        /// <summary>
        /// Ignores request.TitleId, which the real SDK uses to address the title; here one local
        /// file serves every title.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Action<LoginResult> loggedIn = result =>
            {
                loggedInId = result.PlayFabId;
                if (resultCallback != null)
                    resultCallback(result);
            };
            Call(false, loggedIn, errorCallback, data =>
            {
                Account account = data.Accounts.Find(a => a.AndroidDeviceIds.Contains(request.AndroidDeviceId));
                bool created = false;
                if (account == null)
                {
                    if (request.CreateAccount != true)
                        throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                    account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                    account.AndroidDeviceIds.Add(request.AndroidDeviceId);
                    account.VirtualCurrency[Currency] = 0;
                    data.Accounts.Add(account);
                    created = true;
                }
                return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
            });
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Only logs the event to the console; the real API posts it to the service.
            Call(true, resultCallback, errorCallback, data =>
            {
                Debug.Log("PlayFab: player event " + request.EventName + " " + JsonConvert.SerializeObject(request.Body));
                return new WriteEventResponse();
            });
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                var result = new GetPlayerStatisticsResult { Statistics = new List<StatisticValue>() };
                foreach (var stat in Player(data).Statistics)
                    result.Statistics.Add(new StatisticValue { StatisticName = stat.Key, Value = stat.Value });
                return result;
            });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                Account account = Player(data);
                // Each value simply replaces the stored one; the real service applies the
                // statistic's configured aggregation, such as sum or max.
                foreach (var stat in request.Statistics)
                    account.Statistics[stat.StatisticName] = stat.Value;
                return new UpdatePlayerStatisticsResult();
            });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                Account account = Player(data);
                foreach (var pair in request.Data)
                {
                    if (pair.Value == null)
                        account.Data.Remove(pair.Key);
                    else
                        account.Data[pair.Key] = pair.Value;
                }
                return new UpdateUserDataResult();
            });
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                Account account = Player(data);
                Account owner = data.Accounts.Find(a => a.CustomIds.Contains(request.CustomId));
                if (owner != null && owner != account)
                    throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "The custom ID is already linked to another account");
                // An account here can hold several custom IDs; the real service links one custom
                // ID per account and refuses a second.
                if (owner == null)
                    account.CustomIds.Add(request.CustomId);
                return new LinkCustomIDResult();
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                // Another player's keys all come back here; the real service returns only their
                // data with public permission.
                string id = request.PlayFabId ?? loggedInId;
                Account account = data.Accounts.Find(a => a.PlayFabId == id);
                if (account == null)
                    throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                var result = new GetUserDataResult { Data = new Dictionary<string, UserDataRecord>() };
                foreach (var pair in account.Data)
                {
                    if (request.Keys == null || request.Keys.Contains(pair.Key))
                        result.Data[pair.Key] = new UserDataRecord { Value = pair.Value };
                }
                return result;
            });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                // Only the currency balances come back; the real result also lists the player's
                // item inventory.
                return new GetUserInventoryResult { VirtualCurrency = new Dictionary<string, int>(Player(data).VirtualCurrency) };
            });
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                ChangeCurrency(Player(data), request.VirtualCurrency, -request.Amount);
                return new ModifyUserVirtualCurrencyResult();
            });
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                ChangeCurrency(Player(data), request.VirtualCurrency, request.Amount);
                return new ModifyUserVirtualCurrencyResult();
            });
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                return new GetTitleDataResult { Data = new Dictionary<string, string>(data.TitleData) };
            });
        }

        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(true, resultCallback, errorCallback, data =>
            {
                int amount;
                if (request.CouponCode == null || !data.Coupons.TryGetValue(request.CouponCode, out amount))
                    throw Fail(PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found");
                data.Coupons.Remove(request.CouponCode);
                // A coupon here credits TC straight into the balance and reports the code itself
                // as the granted item; the real API grants the coupon's catalog items.
                ChangeCurrency(Player(data), Currency, amount);
                return new RedeemCouponResult { GrantedItems = new List<ItemInstance> { new ItemInstance { ItemId = request.CouponCode } } };
            });
        }

        #region Server

        private class ServerError : Exception
        {
            public PlayFabError error;
        }

        private static ServerError Fail(PlayFabErrorCode code, string message)
        {
            return new ServerError { error = new PlayFabError { Error = code, ErrorMessage = message } };
        }

        private static Account Player(ServerData data)
        {
            Account account = data.Accounts.Find(a => a.PlayFabId == loggedInId);
            if (account == null)
                throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            return account;
        }

        /// <summary>Only the title's currency; a balance may go negative, as on the real server.</summary>
        private static void ChangeCurrency(Account account, string currency, int amount)
        {
            if (currency != Currency)
                throw Fail(PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency " + currency);
            int balance;
            account.VirtualCurrency.TryGetValue(currency, out balance);
            account.VirtualCurrency[currency] = balance + amount;
        }

        private static string FilePath()
        {
            return Path.Combine(Application.persistentDataPath, "playfab-server.json");
        }

        /// <summary>Runs a request against the saved server state now, saves it, and answers on the next frame.</summary>
        private static void Call<T>(bool needsLogin, Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<ServerData, T> handle)
        {
            // The real SDK throws a PlayFabException with the NotLoggedIn code here, not an
            // InvalidOperationException.
            if (needsLogin && loggedInId == null)
                throw new InvalidOperationException("Must be logged in to call this method");

            T result = default(T);
            PlayFabError error = null;
            if (!Host.InternetReachable)
            {
                error = new PlayFabError { Error = PlayFabErrorCode.ConnectionError, ErrorMessage = "Cannot resolve destination host" };
            }
            else
            {
                string path = FilePath();
                ServerData data = File.Exists(path) ? JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(path)) : new ServerData();
                try
                {
                    result = handle(data);
                    File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
                }
                catch (ServerError e)
                {
                    error = e.error;
                }
            }

            // The request's effect is already saved when Call returns, and only the callback waits
            // a frame; with the real SDK the change happens on the server after the call returns.
            Host.Later(() =>
            {
                if (error != null)
                {
                    if (errorCallback != null)
                        errorCallback(error);
                }
                else if (resultCallback != null)
                {
                    resultCallback(result);
                }
            });
        }

        #endregion
    }
}
