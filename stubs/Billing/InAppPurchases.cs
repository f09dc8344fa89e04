// Stand-in for the operator's in-app purchase (subscription billing) library.
// These machines reach no billing service, so a request answers unpaid; only a test may set TestAnswerPaid.
// A paid subscription is held by the subscription server's stand-in (SubscriptionServer).
using System;
using UnityEngine;

public class InAppPurchases
{
    // Set only by a test: a request then answers paid, with a subscription token as its description.
    public static bool TestAnswerPaid;

    private static InAppPurchases instance;

    public static InAppPurchases Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InAppPurchases();
            }
            return instance;
        }
    }

    public void RequestInAppPurchase(int index, Action<int, bool, string> callback)
    {
        bool paid = TestAnswerPaid;
        string token = Guid.NewGuid().ToString("N");
        if (paid)
        {
            SubscriptionServer.Sell(token);
        }
        EngineLoop.Post(() =>
        {
            if (callback != null)
            {
                callback(index, paid, paid ? token : "cancelled");
            }
        });
    }
}
