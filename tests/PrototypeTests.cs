using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// エンジンの状態は static なので、テストは一つずつ走らせる
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 例のホストのシーン "prototype" を、プレイヤーのようにタッチとフレームで動かす
public class PrototypeTests
{
    public PrototypeTests() => Prototype.Load();

    static void Frames(int n, params Vector2[] touches)
    {
        for (int i = 0; i < n; i++) Prototype.Step(touches);
    }

    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    [Fact]
    public void TheSceneStartsAndRuns()
    {
        var output = new StringWriter();
        Console.SetIn(new StringReader("\n\n"));
        Console.SetOut(output);
        Prototype.Main();
        Assert.Contains("Player (-6, -2) color 1,1,1,1\nHP0 (-8, 4)\nHP1 (-7, 4)\nHP2 (-6, 4)\n", output.ToString());
        Assert.Contains("TouchText (0, 0) text \"oldTouchCount=0\"", output.ToString());
        Assert.Contains("Enemy(Clone) (5.95, -2) color 1,1,1,1 gravityScale 0", output.ToString());
    }

    [Fact]
    public void TheEnemyChasesThePlayer()
    {
        Frames(2);
        var enemy = Assert.Single(All<Enemy>()).transform;
        var from = enemy.position;
        Frames(10);
        Assert.Equal(from.x - 0.5f, enemy.position.x, 3);
        Assert.Equal(from.y, enemy.position.y, 3);
    }

    [Fact]
    public void RestartBringsBackAFreshScene()
    {
        while (GameObject.Find("HP2") != null) Prototype.Step();
        GameSystem.I.LoadScene();
        Frames(1);
        Assert.Equal(new Vector3(6, -2, 0), Assert.Single(All<Enemy>()).transform.position);
        Assert.All(new[] { "HP0", "HP1", "HP2" }, hp => Assert.NotNull(GameObject.Find(hp)));
        Assert.Equal("", TextOf("DebugText"));
    }

    [Fact]
    public void ReachingABackGroundPutsTheNextOn()
    {
        Frames(1);
        Assert.Equal(new[] { -6f, 15f }, All<BackGround>().Select(b => b.transform.position.x).OrderBy(x => x));
    }

    [Fact]
    public void ReachingAnUnderGroundPutsTheNextOn()
    {
        Frames(1);
        var next = Assert.Single(All<UnderGround>()).transform;
        Assert.Equal(7f, next.position.x);
        GameObject.Find("Player").transform.position = next.position;
        Frames(1);
        Assert.Equal(20f, Assert.Single(All<UnderGround>()).transform.position.x);
    }

    [Fact]
    public void PetalsGoAfterTheirNinthFrame()
    {
        var petals = new GameObject("Sakura").AddComponent<Sakura>();
        Frames(8);
        Assert.Contains(petals, All<Sakura>());
        Frames(1);
        Assert.Empty(All<Sakura>());
    }
}
