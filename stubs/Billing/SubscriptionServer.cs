// Stand-in for the daily subscription's server, at the host that the game names: these machines can't reach it,
// so the engine's WWW stand-in has this class answer that host's requests in this process. datetime.php tells
// the machine's clock (seconds since 1970, UTC); the status and unsubscribe actions act on the subscriptions it
// holds, which are only those that the billing stand-in sold (paid only by a test's own call), kept in a file in
// the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using UnityEngine;

public static class SubscriptionServer
{
    public const string Host = "subscriptions.example";

    static string FilePath
    {
        get { return Path.Combine(EngineLoop.DataFolder, "subscriptions.txt"); }
    }

    static HashSet<string> Held()
    {
        return File.Exists(FilePath) ? new HashSet<string>(File.ReadAllLines(FilePath)) : new HashSet<string>();
    }

    // The billing stand-in's paid purchase: the subscription's token.
    internal static void Sell(string token)
    {
        HashSet<string> held = Held();
        held.Add(token);
        File.WriteAllLines(FilePath, held);
    }

    internal static string Answer(Uri url)
    {
        if (url.AbsolutePath.EndsWith("/datetime.php"))
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }
        var query = HttpUtility.ParseQueryString(url.Query);
        HashSet<string> held = Held();
        bool holds = held.Contains(query["token"] ?? "");
        switch (query["action"])
        {
            case "status":
                return "{\"subscribed\": \"" + (holds ? "true" : "false") + "\"}";
            case "unsubscribe":
                if (!holds)
                {
                    return "404";
                }
                held.Remove(query["token"]);
                File.WriteAllLines(FilePath, held);
                return "OK";
        }
        return "404";
    }
}
