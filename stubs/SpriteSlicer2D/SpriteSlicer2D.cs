// Sprite Slicer 2D アセットの代わり (本物ではない): スプライトの形 (PolygonCollider2D の点) を
// 線分で二つに切り、切れた二つをそれぞれ新しいオブジェクトにする。一度の呼び出しで一度だけ切る。
using System.Collections.Generic;
using UnityEngine;

public static class SpriteSlicer2D
{
    public static void SliceSprite(Vector3 worldStartPoint, Vector3 worldEndPoint, GameObject sprite, bool destroySource, int maxCutDepth, ref List<SpriteSlicer2DSliceInfo> sliceInfos)
    {
        Vector2 origin = sprite.transform.position;
        Vector2 a = (Vector2)worldStartPoint - origin, ab = (Vector2)worldEndPoint - (Vector2)worldStartPoint;
        Vector2[] points = sprite.GetComponent<PolygonCollider2D>().points;
        var pieces = new[] { new List<Vector2>(), new List<Vector2>() };
        var cuts = new List<Vector2>();
        int side = 0;
        for (int i = 0; i < points.Length; i++)
        {
            // 辺 p-q と線分の交点で、もう一方のかけらに移る
            Vector2 p = points[i], pq = points[(i + 1) % points.Length] - p;
            pieces[side].Add(p);
            float d = Cross(pq, ab);
            if (d == 0) continue;
            float t = Cross(a - p, ab) / d, u = Cross(a - p, pq) / d;
            if (t < 0 || t >= 1 || u < 0 || u > 1) continue;
            cuts.Add(p + pq * t);
            pieces[side].Add(p + pq * t);
            side = 1 - side;
            pieces[side].Add(p + pq * t);
        }
        if (cuts.Count != 2) return;

        var info = new SpriteSlicer2DSliceInfo { SlicedObject = sprite, SliceEnterWorldPosition = cuts[0] + origin, SliceExitWorldPosition = cuts[1] + origin };
        foreach (var piece in pieces)
        {
            var child = new GameObject(sprite.name);
            child.transform.position = sprite.transform.position;
            child.AddComponent<PolygonCollider2D>().points = piece.ToArray();
            child.AddComponent<Rigidbody2D>();
            child.AddComponent<SlicedSprite>();
            info.ChildObjects.Add(child);
        }
        sliceInfos.Add(info);
        if (destroySource) Object.Destroy(sprite);
    }

    static float Cross(Vector2 v, Vector2 w) => v.x * w.y - v.y * w.x;
}

// 切れたかけらの印
public class SlicedSprite : MonoBehaviour { }
