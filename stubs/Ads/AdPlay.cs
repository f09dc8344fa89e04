// Stand-in for the adPlay ad network plugin. These machines reach no ad network, so no ad is
// available unless a test sets AdAvailable; a shown ad completes on a later frame.
using System;
using UnityEngine;

namespace ir.adPlay.plugin
{
    public static class adPlay
    {
        // Whether the network has an ad cached; a test may set it.
        public static bool AdAvailable;
        public static bool TestMode;

        private static Action<bool> adComplete;

        public static void init(string appId, string appKey, Action<bool> onAdComplete, Action onInstallationComplete, Action<bool> onAdAvailable, Action onAdFail)
        {
            adComplete = onAdComplete;
            EngineLoop.Post(() =>
            {
                if (AdAvailable)
                {
                    onAdAvailable?.Invoke(true);
                }
                else
                {
                    onAdFail?.Invoke();
                }
            });
        }

        public static void setTestMode(bool testMode)
        {
            TestMode = testMode;
        }

        public static bool checkAdAvailability(bool rewardBase)
        {
            return adComplete != null && AdAvailable;
        }

        public static void showAd(bool rewardBase)
        {
            if (!checkAdAvailability(rewardBase))
            {
                Debug.Log("adPlay: no ad to show");
                return;
            }
            Action<bool> complete = adComplete;
            EngineLoop.Post(() => complete(rewardBase));
        }
    }
}
