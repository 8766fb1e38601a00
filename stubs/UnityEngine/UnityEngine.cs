// Unity エンジンのスタンドイン (本物ではない): スクリプトが呼ぶメンバーを Unity の名前のまま持ち、
// フレーム・2D の接触・メッセージだけを最小限に動かす。Engine はホストが呼ぶ入口で、Unity には無い。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public static class Engine
    {
        // シーンにある (プレハブでない) オブジェクト
        public static readonly List<GameObject> objects = new List<GameObject>();
        // Application.LoadLevel で組み立てるシーン
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Object> destroyed = new List<Object>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // 1 フレーム: 接触, Start, Update, そして Destroy されたものを消す
        public static void Frame()
        {
            var cs = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                    if (cs[i].Overlaps(cs[j]) && now.Add((cs[i], cs[j])) && !touching.Contains((cs[i], cs[j])))
                    {
                        Contact(cs[i], cs[j]);
                        Contact(cs[j], cs[i]);
                    }
            touching = now;

            var bs = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            // Only Start and Update are called; Awake and OnEnable, which Unity sends, never are.
            foreach (var b in bs.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in bs.Where(b => b.enabled && b.gameObject.activeInHierarchy))
                b.Call("Update");

            // Destroyed objects are dropped without the OnDestroy message Unity would send.
            foreach (var o in destroyed)
                if (o is Component c) c.gameObject.components.Remove(c);
                else Remove((GameObject)o);
            destroyed.Clear();
        }

        static void Contact(Collider2D c, Collider2D other)
        {
            // Pairs count with no Rigidbody2D on either side, and only on entering; Unity needs a
            // Rigidbody2D on one of them and also sends Stay and Exit messages.
            if (c.isTrigger || other.isTrigger) c.gameObject.SendMessage("OnTriggerEnter2D", other);
            else c.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }

        // オブジェクトと子をシーンから外す
        public static void Remove(GameObject o)
        {
            o.transform.parent = null;
            Drop(o);
        }

        static void Drop(GameObject o)
        {
            objects.Remove(o);
            foreach (var child in o.transform.children) Drop(child.gameObject);
        }
    }

    public class Object
    {
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var copy = Copy(source, parent);
            copy.name += "(Clone)";
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
        }

        static GameObject Copy(GameObject source, Transform parent)
        {
            var children = source.transform.children.ToList();
            var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            foreach (var c in source.components.Skip(1))
            {
                // MemberwiseClone shares lists and keeps references to the source's own objects,
                // while Unity's Instantiate copies serialized fields and points references inside
                // the copied hierarchy at the clone.
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) b.started = false;
                copy.components.Add(clone);
            }
            foreach (var child in children) Copy(child.gameObject, copy.transform);
            return copy;
        }

        // フレームの終わりに消える
        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.destroyed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        // 名前のメソッドを全ての MonoBehaviour で呼ぶ
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently; Unity's SendMessage logs an
            // error in that case by default.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Unity のメッセージ: 例外はログに出してフレームは続く
        internal void Call(string name, object arg = null)
        {
            var m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }
    }

    // 回転と拡大は子に伝えない
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Angles come back as stored; Unity returns them normalized to 0 to 360 degrees.
        /// </summary>
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation.eulerAngles = value; }
        public Vector3 localEulerAngles => rotation.eulerAngles;
        /// <summary>
        /// Only a direct child's name matches; Unity's Transform.Find also takes a slash-separated
        /// path.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
    }

    /// <summary>
    /// == compares exactly, as records do; Unity's Vector2 == allows a small tolerance.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static float Distance(Vector2 a, Vector2 b) => Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        /// <summary>
        /// A zero vector turns into NaN here, while Unity sets a vector too short to normalize to
        /// zero.
        /// </summary>
        public void Normalize() => this *= 1 / Distance(zero, this);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    // オイラー角だけを持つ
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// The value is only stored and nothing falls, unlike a Unity Rigidbody2D.
        /// </summary>
        public float gravityScale = 1;
    }

    // 接触は物体の位置のまわりの四角形 (回転は見ない)
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector2[] shape { get; }

        internal bool Overlaps(Collider2D other)
        {
            Vector2 d = other.transform.position - transform.position;
            return shape.Min(p => p.x) < other.shape.Max(p => p.x) + d.x && other.shape.Min(p => p.x) + d.x < shape.Max(p => p.x)
                && shape.Min(p => p.y) < other.shape.Max(p => p.y) + d.y && other.shape.Min(p => p.y) + d.y < shape.Max(p => p.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2[] shape => new[] { size * -0.5f, size * 0.5f };
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2[] shape => points;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    // 1920x1080 の画面, 1 ユニット 108 ピクセル, 画面の中心がカメラの x, y
    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.FirstOrDefault(o => o.tag == "MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3(transform.position.x + (p.x - 960) / 108, transform.position.y + (p.y - 540) / 108, transform.position.z + p.z);
    }

    public struct Touch
    {
        public Vector2 position;
    }

    // タッチスクリーンの代わり: ホストがフレームごとに置く
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60, where Unity gives the length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            Engine.objects.Clear();
            Engine.destroyed.Clear();
            Engine.scenes[name]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
