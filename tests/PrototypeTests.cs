/*
 * Plays the prototype scene through Prototype.Step as a player would, one Step per frame at a
 * fixed 60 frames per second. Each test starts from a freshly built scene and touches points given
 * in world units, converted to screen pixels. It then checks positions, colors and texts found
 * with FindObjectsOfType and GameObject.Find. Strokes press for two frames, slide in half-unit
 * steps and lift with a frame that has no touch.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// xUnit makes a new instance for each test, so every test begins with the scene rebuilt.
    /// </summary>
    public PrototypeTests() => Prototype.Load();

    static void Frames(int n, params Vector2[] touches)
    {
        for (int i = 0; i < n; i++) Prototype.Step(touches);
    }

    // 長くても 100 秒まで
    static void StepUntil(Func<bool> done)
    {
        // done is checked before each frame; if it never turns true, the loop just stops and the
        // asserts that follow fail.
        for (int i = 0; i < 6000 && !done(); i++) Prototype.Step();
    }

    // ワールド座標の点に触れる
    static Vector2 At(float x, float y) => new Vector2(960 + x * 108, 540 + y * 108);

    // 高さ y で x0 から x1 へ指を滑らせて離す
    static void Stroke(float x0, float x1, float y)
    {
        // For Stroke(-3, 2.5f, 2) that is two frames at -3, eleven at -2.5 through 2.5, then one
        // frame with no touch.
        Frames(2, At(x0, y));
        for (float x = x0 + 0.5f; x <= x1; x += 0.5f) Prototype.Step(At(x, y));
        Prototype.Step();
    }

    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    [Fact]
    public void TheSceneStartsAndRuns()
    {
        var output = new StringWriter();
        // Two empty lines are two frames with no touch; the end of input then prints the scene.
        Console.SetIn(new StringReader("\n\n"));
        Console.SetOut(output);
        Prototype.Main();
        Assert.Contains("Player (-6, -2) color 1,1,1,1\nHP0 (-8, 4)\nHP1 (-7, 4)\nHP2 (-6, 4)\n", output.ToString());
        Assert.Contains("TouchText (0, 0) text \"oldTouchCount=0\"", output.ToString());
        // x 5.95 is 0.05 left of the spawn point at 6, one frame of the chase speed that
        // TheEnemyChasesThePlayer measures.
        Assert.Contains("Enemy(Clone) (5.95, -2) color 1,1,1,1 gravityScale 0", output.ToString());
    }

    [Fact]
    public void AStrokeLeavesPointsAlongTheFinger()
    {
        Frames(2, At(0, 0));
        for (int i = 1; i <= 5; i++) Prototype.Step(At(i * 0.3f, i * 0.3f));
        var points = All<Line>().Select(l => l.transform).OrderBy(t => t.position.x).ToArray();
        // A diagonal drag of five 0.3-by-0.3 steps must leave points 0.16 apart, each turned 45
        // degrees.
        Assert.Equal(14, points.Length);
        for (int i = 1; i < points.Length; i++)
        {
            Assert.Equal(0.16f, Vector2.Distance(points[i - 1].position, points[i].position), 3);
            Assert.Equal(45f, points[i].eulerAngles.z, 3);
        }
    }

    [Fact]
    public void LiftingAStrokeSlashesAtEveryFifthPoint()
    {
        Stroke(-3, 2.5f, 2);
        Assert.Empty(All<Line>());
        var shown = new List<float>();
        for (int i = 0; i < 6; i++)
        {
            Prototype.Step();
            shown.AddRange(All<ZangekiEffect>().Where(z => z.GetComponent<SpriteRenderer>().color == Color.white && z.GetComponent<PolygonCollider2D>().enabled)
                .Select(z => z.transform.position.x));
        }
        // Effects must appear over points 1, 6, 11 and so on up to 31, at x = -3 + 0.16n; point 6,
        // for one, gives -3 + 0.96 = -2.04.
        Assert.Equal(new[] { 1, 6, 11, 16, 21, 26, 31 }.Select(n => Math.Round(-3 + 0.16 * n, 2)), shown.Select(x => Math.Round(x, 2)));
        Assert.Empty(All<ZangekiEffect>());
    }

    [Fact]
    public void ATapFiresAShot()
    {
        Frames(3, At(1, 1));
        // The frame with no touch is the lift that fires the shot at the tapped world point.
        Prototype.Step();
        Assert.Equal(new Vector3(1, 1, 0), Assert.Single(All<Zyuu>()).transform.position);
        // Thirty frames is the count at which Prototype.Step sends OnAnimationFinish.
        Frames(30);
        Assert.Empty(All<Zyuu>());
    }

    [Fact]
    public void ASecondStrokeSlashesToo()
    {
        Stroke(-3, 0, 2);
        Frames(5);
        Stroke(-3, 0, 1);
        Assert.NotEmpty(All<ZangekiEffect>());
        Assert.All(All<ZangekiEffect>(), z => Assert.Equal(1f, z.transform.position.y, 3));
    }

    [Fact]
    public void TwoFingersDrawTwoLinesAndLiftingOneFiresIt()
    {
        Frames(2, At(-3, 2), At(-3, -1));
        for (float x = -2.5f; x <= 0; x += 0.5f) Prototype.Step(At(x, 2), At(x, -1));
        // Only the lower finger stays, so the upper line is lifted and its effects must all sit at
        // y 2.
        Prototype.Step(At(0.5f, -1));
        Assert.NotEmpty(All<ZangekiEffect>());
        Assert.All(All<ZangekiEffect>(), z => Assert.Equal(2f, z.transform.position.y, 3));
        Frames(1, At(1, -1));
        var lower = All<Line>().Select(l => l.transform.position).ToArray();
        Assert.All(lower, p => Assert.Equal(-1f, p.y, 3));
        Assert.InRange(lower.Max(p => p.x), 0.8f, 1f);
    }

    [Fact]
    public void FingersJoiningAndLeavingKeepTheirOwnLines()
    {
        // 上の指が描いてから二本が加わり、真ん中を離すと残りの二本は順番を変えて続ける
        Frames(2, At(-3, 2));
        Frames(2, At(-2.5f, 2), At(-3, 0.5f), At(-3, -1));
        for (float x = -2f; x <= 0; x += 0.5f) Prototype.Step(At(x, 2), At(x, 0.5f), At(x, -1));
        Prototype.Step(At(0.5f, -1), At(0.5f, 2));
        var lines = All<Line>().Select(l => l.transform.position).ToArray();
        // No two points may share a position, and after the middle finger lifts, each must belong
        // to the top or the bottom finger.
        Assert.Equal(lines.Length, lines.Distinct().Count());
        Assert.All(lines, p => Assert.Contains(Math.Round(p.y, 3), new[] { 2.0, -1.0 }));
        Assert.All(new[] { 2f, -1f }, y => Assert.InRange(lines.Where(p => Math.Round(p.y, 3) == y).Max(p => p.x), 0.3f, 0.5f));
    }

    [Fact]
    public void TheEnemyChasesThePlayer()
    {
        Frames(2);
        var enemy = Assert.Single(All<Enemy>()).transform;
        var from = enemy.position;
        Frames(10);
        // Ten frames must move the enemy 0.5 to the left and not at all vertically.
        Assert.Equal(from.x - 0.5f, enemy.position.x, 3);
        Assert.Equal(from.y, enemy.position.y, 3);
    }

    [Fact]
    public void ASlashCutsAnEnemyInTwo()
    {
        // A stroke at y 2 passes above the enemy at y -2 and leaves it whole; the one at y -2
        // crosses it.
        Stroke(1, 8, 2);
        Frames(6);
        var enemy = Assert.Single(All<Enemy>()).transform;
        Stroke(1, 8, -2);
        Frames(6);
        Assert.Empty(All<Enemy>());
        var pieces = All<Rigidbody2D>();
        // The cut must leave exactly two Rigidbody2D objects, each with gravityScale 1, no
        // SlicedSprite and no PolygonCollider2D, at the enemy's position read before the second
        // stroke.
        Assert.Equal(2, pieces.Length);
        Assert.All(pieces, p =>
        {
            Assert.Equal(1f, p.gravityScale);
            Assert.Null(p.GetComponent<SlicedSprite>());
            Assert.Null(p.GetComponent<PolygonCollider2D>());
            Assert.Equal(enemy.position, p.transform.position);
        });
    }

    [Fact]
    public void AnEnemyReachingThePlayerCostsAnHPIcon()
    {
        // Runs until the first enemy reaches the player and HP2 goes.
        StepUntil(() => GameObject.Find("HP2") == null);
        Assert.Empty(All<Enemy>());
        Assert.NotNull(GameObject.Find("HP1"));
        var player = GameObject.Find("Player").GetComponent<SpriteRenderer>();
        var colors = new List<Color>();
        for (int i = 0; i < 40; i++)
        {
            Prototype.Step();
            colors.Add(player.color);
        }
        // The player must flash red within 30 frames and be white for the last ten.
        Assert.Contains(Color.red, colors.Take(30));
        Assert.All(colors.Skip(30), c => Assert.Equal(Color.white, c));
    }

    [Fact]
    public void TheThirdHitIsGameOver()
    {
        StepUntil(() => GameObject.Find("HP0") == null);
        Assert.Equal("GameOver", TextOf("DebugText"));
        Frames(60);
        Assert.Equal(Color.clear, GameObject.Find("Player").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void ANewEnemyComesEveryFourSecondsTenTimes()
    {
        var seen = new HashSet<Enemy>();
        var frames = new List<int>();
        var counts = new List<string>();
        for (int frame = 0; frame < 60 * 50; frame++)
        {
            Prototype.Step();
            foreach (var enemy in All<Enemy>().Where(seen.Add))
            {
                frames.Add(frame);
                counts.Add(TextOf("EnemyCountText"));
            }
        }
        // Fifty seconds bring the first enemy and ten more, 240 or 241 frames apart (four
        // seconds), and the count text reads 9 down to 0 as they come.
        Assert.Equal(11, seen.Count);
        Assert.All(frames.Zip(frames.Skip(1)), f => Assert.InRange(f.Second - f.First, 240, 241));
        Assert.Equal(Enumerable.Range(0, 10).Reverse().Select(n => n.ToString()), counts.Skip(1));
    }

    [Fact]
    public void TheWavesLastEnemyGoneIsGameOver()
    {
        for (int n = 0; n < 11; n++)
        {
            StepUntil(() => All<Enemy>().Length > 0);
            Assert.Equal("", TextOf("DebugText"));
            // Each of the eleven enemies is cut at y -2 before it reaches the player, so HP2 is
            // still there at game over.
            Stroke(1, 8, -2);
            Frames(6);
        }
        Assert.Equal("GameOver", TextOf("DebugText"));
        Assert.NotNull(GameObject.Find("HP2"));
    }

    [Fact]
    public void RestartBringsBackAFreshScene()
    {
        StepUntil(() => GameObject.Find("HP2") == null);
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
        // After one frame the backgrounds stand at -6 and 15, 21 apart, and the one at -27 is
        // gone.
        Assert.Equal(new[] { -6f, 15f }, All<BackGround>().Select(b => b.transform.position.x).OrderBy(x => x));
    }

    [Fact]
    public void ReachingAnUnderGroundPutsTheNextOn()
    {
        Frames(1);
        var next = Assert.Single(All<UnderGround>()).transform;
        // The next UnderGround stands 13 to the right, at 7; moving the player onto it puts one at
        // 20 and leaves only that one.
        Assert.Equal(7f, next.position.x);
        GameObject.Find("Player").transform.position = next.position;
        Frames(1);
        Assert.Equal(20f, Assert.Single(All<UnderGround>()).transform.position.x);
    }

    [Fact]
    public void PetalsGoAfterTheirNinthFrame()
    {
        // Created outside Build, the petals join the scene like any new object.
        var petals = new GameObject("Sakura").AddComponent<Sakura>();
        Frames(8);
        Assert.Contains(petals, All<Sakura>());
        Frames(1);
        Assert.Empty(All<Sakura>());
    }
}
