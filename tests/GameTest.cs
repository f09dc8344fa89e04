// The tests' common start: a fresh data folder and engine, the start's own scenes, the game launched.
using System;
using System.IO;
using Backtory.Core.Public;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataFolder = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        EngineLoop.Reset();
        EngineLoop.DataFolder = DataFolder;
        BacktoryServer.Failing = false;
        BacktoryUser.LogoutInBackground();
        Soomla.Store.SoomlaStore.TestAnswerPaid = false;
        InAppPurchases.TestAnswerPaid = false;
        ir.adPlay.plugin.adPlay.AdAvailable = false;
        DeveloperInterface.VideoAvailable = false;
        LocalNotification.Scheduled.Clear();
        MYCharacters.myThis = null;
        Scenes.Register();
        EngineLoop.LoadSceneNow("Start");
    }

    protected static void Run(float seconds) => EngineLoop.Run(seconds);

    protected static void RunUntil(Func<bool> condition, float seconds = 30) => Assert.True(EngineLoop.RunUntil(condition, seconds));

    // Launch past "GetPhone" (skipped by a subscriber with a phone number) to the menu, logged in with the profile read.
    protected static void ToMenu()
    {
        RunUntil(() => EngineLoop.ActiveScene == "GetPhone" || EngineLoop.ActiveScene == "Meno");
        if (EngineLoop.ActiveScene == "GetPhone")
            VelmeRel.Alraren.IntroDone();
        RunUntil(() => EngineLoop.ActiveScene == "Meno" && PlayFabManager.myThis != null && PlayFabManager.myThis.myFirstRWDataComplete);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(DataFolder, true);
    }
}
