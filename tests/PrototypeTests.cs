using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// エンジンの状態は static なので、テストは一つずつ走らせる
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PrototypeTests
{
    [Fact]
    public void PetalsGoAfterTheirNinthFrame()
    {
        Engine.objects.Clear();
        var petals = new GameObject("Sakura").AddComponent<Sakura>();
        for (int i = 0; i < 8; i++) Engine.Frame();
        Assert.Contains(petals, Object.FindObjectsOfType<Sakura>());
        Engine.Frame();
        Assert.Empty(Object.FindObjectsOfType<Sakura>());
    }
}
