using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void ANewPlayerLandsInGetPhone()
    {
        Run(1);
        Assert.Equal("GetPhone", EngineLoop.ActiveScene);
        Assert.False(VelmeRel.Alraren.IsRegistered);
    }
}
