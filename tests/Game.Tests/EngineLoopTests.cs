using UnityEngine;
using Xunit;

[Collection("engine")]
public class EngineLoopTests
{
    public EngineLoopTests() { Engine.Reset(); }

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
