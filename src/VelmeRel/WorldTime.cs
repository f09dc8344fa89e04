/*
 * Supplies the current time as reported by a web endpoint. It fetches again only when more than 15
 * minutes of local time have passed since the last fetch, and otherwise extrapolates from that
 * fetch with the local clock. A singleton, created on first use when none exists, runs the fetch
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeRel
{
    public class WorldTime : MonoBehaviour
    {
        static WorldTime _instance;
        public static WorldTime Instance
        {
            get
            {
                if (_instance == null)
                {
                    // AddComponent runs Awake at once, so _instance is also set there.
                    GameObject go = new GameObject("_WorldTime");
                    _instance = go.AddComponent<WorldTime>();
                }
                return _instance;
            }
        }
        DateTime localFetchingTime;
        DateTime lastFetchedTime;

        void Awake()
        {
            _instance = this;
        }
        void OnDestroy()
        {
            _instance = null;
        }

        public static void GetTime(Action<DateTime> onDone, Action<string> onError = null)
        {
            Instance.FetchUctTime(onDone, onError);
        }

        void FetchUctTime(Action<DateTime> onDone, Action<string> onError = null)
        {
            // localFetchingTime starts at DateTime.MinValue, so the first call always fetches. For
            // example, if the server said 12:00 when the local clock read 10:00, a call at local
            // 10:05 returns 12:05 without a request. Calls made while a fetch is pending each
            // start their own request.
            TimeSpan totalLocal = (DateTime.Now - localFetchingTime);
            if (totalLocal.TotalMinutes > 15)
            {
                StartCoroutine(_FetchUctTime(onDone, onError));
            }
            else
            {
                DateTime time = lastFetchedTime + totalLocal;
                if (onDone != null)
                    onDone(time);
            }
        }
        IEnumerator _FetchUctTime(Action<DateTime> onDone, Action<string> onError)
        {
            DateTime time = DateTime.MinValue;
            WWW www = new WWW("http://subscriptions.example/datetime.php");
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                string val = www.text;
                string s = val;
                // The body must be whole seconds since 1970 as integer text; "86400", for
                // instance, yields one day past that epoch. Convert.ToInt64 throws on any other
                // content.
                long lsong = Convert.ToInt64(s);
                time = new DateTime(1970, 1, 1).AddSeconds(lsong);
                lastFetchedTime = time;
                // Both values are stored together, so later extrapolation measures local time
                // elapsed since this fetch.
                localFetchingTime = DateTime.Now;
                if (onDone != null)
                    onDone(time);
            }
            else
            {
                // On error the cached times are left as they were, so the next call tries the
                // request again.
                if (onError != null)
                    onError(www.error);
            }
        }
    }
}
