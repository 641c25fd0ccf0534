using UnityEngine;
using Xunit;

public class EngineLoopTests : GameTest
{
    [Fact]
    public void RestorePurchaseRemovesItselfOnItsFirstFrame()
    {
        var go = new GameObject("Restore");
        go.AddComponent<RestorePurchase>();
        Assert.True(go);
        Engine.Frame();
        Assert.True(go == null);
    }
}
