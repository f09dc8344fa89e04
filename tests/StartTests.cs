/*
 * Checks that a new player starts on GetPhone and, after IntroDone, reaches Meno unregistered with
 * no engine exceptions.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void ANewPlayerGoesThroughGetPhoneToTheMenu()
    {
        Run(1);
        Assert.Equal("GetPhone", EngineLoop.ActiveScene);
        VelmeRel.Alraren.IntroDone();
        RunUntil(() => EngineLoop.ActiveScene == "Meno");
        Assert.False(VelmeRel.Alraren.IsRegistered);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
