using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SmokeTest
{
    [Fact]
    public void Runs()
    {
        var go = new GameObject("a");
        StandIn.Frame(0.02f);
        Assert.True(go.activeInHierarchy);
    }
}
