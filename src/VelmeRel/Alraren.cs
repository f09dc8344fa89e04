/*
 * Keeps a player's subscription state and daily reward bookkeeping in ObscuredPrefs, and checks or
 * cancels the subscription through a web service. One instance, set in Awake and kept across scene
 * loads, serves the static wrappers. GetUserState shows waitOverlay and gets the status, either
 * from the stored store flag or from the server, then hands it to the caller. For registered users
 * it next fetches the time from WorldTime and grants rewards for the days elapsed since the last
 * one, hiding the overlay when finished. ShowIntro loads the phone-entry scene when registration
 * or a stored number is missing; the saved callback then runs when PhoneNumberRegistered or
 * IntroDone is called.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace VelmeRel
{
    public partial class Alraren : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake. Static members that go through Instance need an Alraren already awake in a
        /// loaded scene.
        /// </summary>
        static Alraren _instance;
        /// <summary>
        /// Each GetUserState call overwrites this callback, so only the latest caller is notified.
        /// </summary>
        private Action<bool> OnUserStateFetched;
        public Markets Market;
        public GameObject waitOverlay;

        public event Action<int> OnReward;
        public event Action<bool> OnUserStateChanged;
        /// <summary>
        /// Held in a static field so the callback saved before loading the phone scene is still
        /// available when that scene reports back.
        /// </summary>
        static Action OnAfterGettingPhoneNumber;
        void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        public static Alraren Instance
        {
            get { return _instance; }
        }

        public static string PhoneNumber
        {
            get
            {
                return ObscuredPrefs.GetString("AlrarenPhoneNumber");
            }
            set
            {
                ObscuredPrefs.SetString("AlrarenPhoneNumber", value);
            }
        }
        public static bool HasPhoneNumber
        {
            get
            {
                return ObscuredPrefs.HasKey("AlrarenPhoneNumber");
            }
        }

        public static bool IsRegisteredViaStore
        {
            get
            {
                return ObscuredPrefs.GetInt("AlrarenRegisteredViaStore") == 1;
            }
            // The setter is private and raises UserStateChanged through Instance, so writing it
            // needs a live instance.
            private set
            {
                ObscuredPrefs.SetInt("AlrarenRegisteredViaStore", (value) ? 1 : 0);
                Instance.UserStateChanged();
            }
        }
        public static bool IsRegisteredInServer
        {
            get
            {
                return ObscuredPrefs.GetInt("AlrarenRegisteredInServer") == 1;
            }
            set
            {
                ObscuredPrefs.SetInt("AlrarenRegisteredInServer", (value) ? 1 : 0);
                Instance.UserStateChanged();
            }
        }
        /// <summary>
        /// Holds a DateTime.DayOfYear value from 1 to 366, or -1 when no reward has been recorded.
        /// </summary>
        private static int LastRewardDay
        {
            get
            {
                return ObscuredPrefs.GetInt("AlrarenLastReward", -1);
            }
            set
            {
                ObscuredPrefs.SetInt("AlrarenLastReward", value);
            }
        }

        private static string SubscriptionToken
        {
            get
            {
                return ObscuredPrefs.GetString("AlrarenSubscriptionToken");
            }
            set
            {
                ObscuredPrefs.SetString("AlrarenSubscriptionToken", value);
            }
        }
        public static bool IsRegistered
        {
            get
            {
                return IsRegisteredViaStore || IsRegisteredInServer;
            }
        }

        public static void RegisteredViaStore(string token)
        {
            Instance._RegisteredViaStore(token);
        }
        void _RegisteredViaStore(string token)
        {
            IsRegisteredViaStore = true;
            SubscriptionToken = token;
        }
        void UserStateChanged()
        {
            if (OnUserStateChanged != null)
                OnUserStateChanged(IsRegistered);
        }
        public static void GetUserState(Action<bool> OnUserStateFetched)
        {
            Instance.OnUserStateFetched = OnUserStateFetched;
            Instance.waitOverlay.SetActive(true);
            // The overlay stays up until _DoneUser or one of the time callbacks hides it.
            Instance.IsUserRegistered(Instance._DoneUser);
        }

        void _DoneUser(bool isRegistered)
        {
            if (OnUserStateFetched != null)
                OnUserStateFetched(isRegistered);
            // For registered users the overlay stays visible while the time is fetched;
            // _FetchTime_Done or _FetchTime_OnError then hides it.
            if (isRegistered)
            {
                WorldTime.GetTime(_FetchTime_Done, _FetchTime_OnError);
            }
            else
            {
                waitOverlay.SetActive(false);
            }
        }

        public static void GiveReward()
        {
            Alraren.Instance.GiveReward(1);
        }

        void GiveReward(int days)
        {
            // The day is stored inside the WorldTime callback. When a fetch is needed, OnReward(1)
            // fires before LastRewardDay changes.
            WorldTime.GetTime(today => LastRewardDay = today.DayOfYear);
            if (OnReward != null)
                OnReward(1);
        }

        void _FetchTime_Done(DateTime today)
        {
            // With no recorded day, one reward is granted. Otherwise, for example, a last day of
            // 40 and a today of 43 give total 3, so 3 rewards are granted and 43 is stored. When
            // today's day is not larger than the stored one, days stays 0 and nothing is granted.
            int days = 0;
            if (LastRewardDay == -1)
            {
                days = 1;
            }
            else
            {
                int total = today.DayOfYear - LastRewardDay;
                if (total > 0)
                {
                    days = total;
                }
            }
            // The day is stored only when OnReward has a subscriber, so rewards nobody handles
            // stay pending for a later check.
            if (days > 0 && OnReward != null)
            {
                LastRewardDay = today.DayOfYear;
                OnReward(days);
            }
            waitOverlay.SetActive(false);
        }

        void _FetchTime_OnError(string obj)
        {
            UiManager.myThis.MyShowMessage("ﮎﺍﺮﺘﺷﺍ", "ﺭﻭﺮﺳ ﺎﺑ ﻁﺎﺒﺗﺭﺍ\n.ﺪﺸﻧ ﺭﺍﺮﻗﺮﺑ");
            waitOverlay.SetActive(false);
        }

        public static void CancelSubscription(Action done, Action<string> error)
        {
            Instance._CancelSubscription(done, error);
        }
        void _CancelSubscription(Action done, Action<string> error)
        {
            string url = "http://subscriptions.example/Alraren/Footballia/irancell.php?action=unsubscribe&token={0}&phone={1}";
            // The phone number's first character is replaced with "98". For example, a stored
            // "0123" is sent as "98123".
            string _url = string.Format(url, SubscriptionToken, "98" + PhoneNumber.Substring(1));
            StartCoroutine(_CancelSubscription(_url, done, error));
        }
        IEnumerator _CancelSubscription(string url, Action done, Action<string> error)
        {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                if (error != null)
                    error(www.error);
            }
            else
            {
                string text = www.text.ToLower();
                // Any response body without "404" counts as success. That clears the store flag,
                // which raises OnUserStateChanged.
                if (text.IndexOf("404") == -1)
                {
                    IsRegisteredViaStore = false;
                    if (done != null)
                        done();
                }
                else
                {
                    if (error != null)
                        error(www.text);
                }
            }
        }
        public void IsUserRegistered(Action<bool> OnDone)
        {
            // A store registration answers true straight away, with no request.
            if (IsRegisteredViaStore)
            {
                if (OnDone != null)
                    OnDone(true);
                return;
            }
            StartCoroutine(_IsUserRegistered(OnDone));
        }
        IEnumerator _IsUserRegistered(Action<bool> OnDone)
        {
            string url = "http://subscriptions.example/Alraren/Footballia/irancell.php?action=status&token=" + SubscriptionToken + "&phone=" + "98" + PhoneNumber.Substring(1);
            WWW www = new WWW(url);
            yield return www;
            // The error field is not checked here; any body lacking "subscribed" yields false.
            string code = www.text.ToLower();
            int index = code.IndexOf("subscribed");
            if (index != -1)
            {
                // The lowercased text is searched rather than parsed. In {"subscribed":"true"},
                // the first quote after the word closes the key and the second opens the value.
                // Its next four characters, "true", decide the result.
                index = code.IndexOf("\"", index);
                if (index == -1)
                {
                    if (OnDone != null)
                        OnDone(false);
                    yield break;
                }
                index = code.IndexOf("\"", index + 1);
                if (index == -1)
                {
                    if (OnDone != null)
                        OnDone(false);
                    yield break;
                }
                string response = code.Substring(index + 1, 4);
                bool done = false;
                if (response == "true")
                    done = true;
                Debug.Log("Result=" + response);
                if (OnDone != null)
                    OnDone(done);
            }
            else
            {
                if (OnDone != null)
                    OnDone(false);
            }
        }
        public static void PhoneNumberRegistered(string _phoneNumber)
        {
            PhoneNumber = _phoneNumber;
            if (OnAfterGettingPhoneNumber != null)
                OnAfterGettingPhoneNumber();
        }
        public static void IntroDone()
        {
            if (OnAfterGettingPhoneNumber != null)
                OnAfterGettingPhoneNumber();
        }
        public static void ShowIntro(Action OnDone)
        {
            OnAfterGettingPhoneNumber = OnDone;
            // The phone scene is loaded when either registration or a stored phone number is
            // missing. Otherwise the callback runs immediately.
            if (!IsRegistered || !HasPhoneNumber)
            {
                Application.LoadLevel("GetPhone");
            }
            else
            {
                if (OnDone != null)
                    OnDone();
            }
        }
    }
}
