// Unity のシーンとエディタの代わりのホスト: シーン "prototype" を組み立て、標準入力の一行ごとに
// タッチを置いて 1 フレーム回す。アート無し (白い四角の代わりだけ)。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Prototype
{
    // 弾 (Zyuu) のアニメーションが出てからのフレーム数: 0.5 秒で OnAnimationFinish
    static readonly Dictionary<Zyuu, int> shots = new Dictionary<Zyuu, int>();

    public static void Main()
    {
        // Invariant culture makes float.Parse accept "1.5" and makes Show print dots, whatever the
        // machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load();
        // Each input line is one command: "restart" reloads through GameSystem.I.LoadScene, and
        // "show" prints the scene. Any other line is a list of x,y screen-pixel pairs separated by
        // spaces and runs one frame, so "100,200 300,400" holds two fingers and an empty line runs
        // a frame with no touch.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line == "restart") GameSystem.I.LoadScene();
            else if (line == "show") Console.Write(Show());
            else Step(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(xy => xy.Split(',').Select(float.Parse).ToArray())
                .Select(xy => new Vector2(xy[0], xy[1])).ToArray());
        }
        // When input ends, the scene is printed once more.
        Console.Write(Show());
    }

    public static void Load()
    {
        Engine.scenes["prototype"] = Build;
        Application.LoadLevel("prototype");
    }

    // タッチ (画面のピクセル) を置いて 1 フレーム
    public static void Step(params Vector2[] touches)
    {
        // Each call replaces the whole touch list, so a finger left out of the next call counts as
        // lifted.
        Input.touches = touches.Select(p => new Touch { position = p }).ToArray();
        // A shot is counted from the first Step after the frame that made it. On its 30th counted
        // frame (half a second at 60 frames per second), and on each later frame it is still
        // found, it gets OnAnimationFinish.
        foreach (var shot in Object.FindObjectsOfType<Zyuu>())
            if ((shots[shot] = shots.GetValueOrDefault(shot) + 1) >= 30)
                shot.gameObject.SendMessage("OnAnimationFinish");
        Engine.Frame();
    }

    /// <summary>
    /// Only active objects still in the scene list are printed, so prefabs are left out. A line
    /// looks like "Player (-6, -2) color 1,1,1,1", with the parts for the components it has
    /// appended.
    /// </summary>
    public static string Show() => string.Concat(Engine.objects.Where(o => o.activeInHierarchy).Select(o =>
        $"{o.name} ({o.transform.position.x:0.##}, {o.transform.position.y:0.##})"
        + (o.GetComponent<SpriteRenderer>() is SpriteRenderer s ? $" color {s.color.r},{s.color.g},{s.color.b},{s.color.a}" : "")
        + (o.GetComponent<Rigidbody2D>() is Rigidbody2D r ? $" gravityScale {r.gravityScale}" : "")
        + (o.GetComponent<Text>() is Text t ? $" text \"{t.text}\"" : "") + "\n"));

    static void Build()
    {
        // Objects enter the scene list in creation order, which is the order Start and Update run
        // in and Show prints. The camera sits at z -10 and is found by its MainCamera tag.
        Obj("Main Camera", 0, 0, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        Obj("ArrowPool", 0, 0);

        var player = Obj("Player", -6, -2, "Player");
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<BoxCollider2D>();
        // The three HP icons HP0, HP1 and HP2 sit at x -8, -7 and -6, y 4.
        Set(player.AddComponent<Player>(), "hpList", Enumerable.Range(0, 3).Select(i => Obj("HP" + i, -8 + i, 4)).ToList());
        Set(Obj("GameSystem", 0, 0).AddComponent<GameSystem>(), "player", player.GetComponent<Player>(), "debugText", Label("DebugText"));

        // The enemy is a prefab, so only its clones, named "Enemy(Clone)", run in the scene.
        var enemy = Prefab(Obj("Enemy", 6, -2, "Enemy"));
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<PolygonCollider2D>().isTrigger = true;
        enemy.AddComponent<Rigidbody2D>().gravityScale = 0;
        Set(Obj("EnemyManager", 0, 0).AddComponent<EnemyManager>(), "enemyPrefab", enemy.AddComponent<Enemy>(), "enemyCountText", Label("EnemyCountText"));

        var line = Prefab(Obj("Line", 0, 0));
        line.AddComponent<SpriteRenderer>();
        var zyuu = Prefab(Obj("Zyuu", 0, 0));
        zyuu.AddComponent<SpriteRenderer>();
        zyuu.AddComponent<Zyuu>();
        var zangeki = Prefab(Obj("Zangeki", 0, 0, "Attack"));
        // The slash effect starts invisible, with its trigger collider off.
        zangeki.AddComponent<SpriteRenderer>().color = Color.clear;
        var attack = zangeki.AddComponent<PolygonCollider2D>();
        attack.isTrigger = true;
        attack.enabled = false;
        Set(Obj("InputManager", 0, 0).AddComponent<InputManager>(), "linePrefab", line.AddComponent<Line>(), "text", Label("TouchText"),
            "debugText", Label("TouchDebugText"), "zyuuPrefab", zyuu, "zangekiPrefab", zangeki.AddComponent<ZangekiEffect>());

        // プレイヤーは最初のフレームで一番新しい背景と地下の ChangeRange に触れる
        var ground = Obj("GroundManager", 0, 0).AddComponent<GroundManager>();
        Set(ground, "backGroundPrefab", new List<GameObject> { Prefab(BackGround(ground, 0)), Prefab(BackGround(ground, 0)) },
            "underGroundPrefab", new List<GameObject> { Prefab(UnderGround(ground, 0)), Prefab(UnderGround(ground, 0)) },
            "oldBackGround", BackGround(ground, -27), "nowBackGround", BackGround(ground, -6), "underGround", UnderGround(ground, -6));
    }

    static GameObject BackGround(GroundManager ground, float x)
    {
        var o = Obj("BackGround", x, -2);
        o.AddComponent<BoxCollider2D>();
        o.AddComponent<BackGround>().groundManeger = ground;
        return o;
    }

    static GameObject UnderGround(GroundManager ground, float x)
    {
        var o = Obj("UnderGround", x, -2);
        var range = Obj("ChangeRange", 0, 0);
        // Obj placed the range at world (0,0) with no parent, so its local position is zero. After
        // parenting it sits exactly on its UnderGround, at (-6,-2) for x -6.
        range.transform.parent = o.transform;
        range.AddComponent<BoxCollider2D>();
        var u = range.AddComponent<UnderGround>();
        u.groundManeger = ground;
        u.parentGround = o;
        return o;
    }

    static GameObject Obj(string name, float x, float y, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    static Text Label(string name) => Obj(name, 0, 0).AddComponent<Text>();

    // プレハブはシーンの外に置く
    static GameObject Prefab(GameObject o)
    {
        // The object leaves the scene list but keeps its components, so Instantiate can still copy
        // it.
        Engine.Remove(o);
        return o;
    }

    // シーンの [SerializeField] を名前で入れる
    static void Set(Component c, params object[] fields)
    {
        // Arguments come in name, value pairs. A name that is not a field of the component makes
        // GetField return null and this line throw, and an odd count throws on the missing value.
        for (int i = 0; i < fields.Length; i += 2)
            c.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
    }
}
