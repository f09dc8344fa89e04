// Stand-in for the Backtory backend service: the server side, kept in this process. Accounts and records
// live in one JSON file in the engine's data folder; the server's starting records ship as ServerRecords.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Backtory.Core.Public
{
    /// <summary>
    /// Loads the store on first use of Data, and again whenever the data folder changes, from
    /// backend.json plus every ServerRecords.json record not already held; Save writes the whole
    /// store back. Answer defers each request's work and callback through EngineLoop.Post.
    /// </summary>
    public interface IBacktoryResponse
    {
        bool Successful { get; }
        int Code { get; }
        string Message { get; }
    }

    public interface IBacktoryResponse<T> : IBacktoryResponse
    {
        T Body { get; }
    }

    internal class BacktoryResponse<T> : IBacktoryResponse<T>
    {
        public bool Successful { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
        public T Body { get; set; }
    }

    internal class Account
    {
        public string UserId { get; set; }
        public string Username { get; set; }
        public string PasswordHash { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public bool Guest { get; set; }
    }

    internal class Store
    {
        public List<Account> Users { get; set; } = new List<Account>();
        public Dictionary<string, Dictionary<string, Dictionary<string, object>>> Records { get; set; } =
            new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
    }

    /// <summary>The backend's side: its store, and the switch a test uses to make every request fail.</summary>
    public static class BacktoryServer
    {
        /// <summary>Set only by a test: every request then fails with code 503.</summary>
        public static bool Failing;

        static Store store;
        static string storePath;

        static string StorePath
        {
            get { return Path.Combine(EngineLoop.DataFolder, "backend.json"); }
        }

        internal static Store Data
        {
            get
            {
                if (store == null || storePath != StorePath)
                {
                    storePath = StorePath;
                    store = File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath)) : new Store();
                    string seedPath = Path.Combine(AppContext.BaseDirectory, "Backtory", "ServerRecords.json");
                    var seed = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, Dictionary<string, object>>>>(
                        File.ReadAllText(seedPath), new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip });
                    foreach (var cls in seed)
                    {
                        foreach (var rec in cls.Value)
                        {
                            // TryAdd keeps a stored record over a seed record with the same id, so
                            // records saved in backend.json win over the seed on reload.
                            Class(cls.Key).TryAdd(rec.Key, rec.Value);
                        }
                    }
                    foreach (var cls in store.Records.Values)
                    {
                        foreach (var rec in cls.Values)
                        {
                            foreach (string key in new List<string>(rec.Keys))
                            {
                                // Records read from JSON hold JsonElement values; this runs after
                                // the seed merge, so seed and stored records both end up as plain
                                // strings, bools and numbers.
                                rec[key] = FromJson(rec[key]);
                            }
                        }
                    }
                }
                return store;
            }
        }

        internal static Dictionary<string, Dictionary<string, object>> Class(string className)
        {
            Dictionary<string, Dictionary<string, object>> records;
            if (!Data.Records.TryGetValue(className, out records))
            {
                records = new Dictionary<string, Dictionary<string, object>>();
                Data.Records[className] = records;
            }
            return records;
        }

        internal static void Save()
        {
            File.WriteAllText(StorePath, JsonSerializer.Serialize(store));
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        internal static string Hash(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));
        }

        internal static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
        }

        internal static Account FindUser(string username)
        {
            return Data.Users.Find(a => a.Username == username);
        }

        internal static Account FindUserById(string userId)
        {
            return Data.Users.Find(a => a.UserId == userId);
        }

        internal static BacktoryResponse<T> Ok<T>(T body)
        {
            return new BacktoryResponse<T> { Successful = true, Code = 200, Message = "OK", Body = body };
        }

        internal static BacktoryResponse<T> Error<T>(int code, string message)
        {
            return new BacktoryResponse<T> { Successful = false, Code = code, Message = message };
        }

        /// <summary>Answers a request on the next frame: work runs then, unless the server is failing.</summary>
        internal static void Answer<T>(Action<IBacktoryResponse<T>> callback, Func<BacktoryResponse<T>> work, Action onFail = null)
        {
            EngineLoop.Post(() =>
            {
                BacktoryResponse<T> response;
                if (Failing)
                {
                    onFail?.Invoke();
                    response = Error<T>(503, "Service unavailable");
                }
                else
                {
                    response = work();
                }
                callback?.Invoke(response);
            });
        }

        internal static void Answer(Action<IBacktoryResponse> callback, Func<BacktoryResponse<object>> work, Action onFail = null)
        {
            Answer<object>(callback == null ? null : r => callback(r), work, onFail);
        }

        static object FromJson(object value)
        {
            if (!(value is JsonElement e))
            {
                return value;
            }
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i))
                    {
                        return i;
                    }
                    if (e.TryGetInt64(out long l))
                    {
                        return l;
                    }
                    return e.GetDouble();
                case JsonValueKind.Null: return null;
                default: return e.GetRawText();
            }
        }
    }
}
