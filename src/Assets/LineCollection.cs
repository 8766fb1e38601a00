/*
 * Builds a pooled trail of Line objects for one touch. UpDateTouch places the first point at the
 * touch, then adds points 0.16 world units apart toward the finger, each rotated along the path.
 * AttackActive spawns slash effects along a multi-point trail and deactivates it, or spawns a zyuu
 * effect for a single point. Both reset the active count so the Lines are reused.
 * SetLineCollection must run before any update, since it supplies the prefab and parent.
 */
using System.Collections.Generic;
using UnityEngine;



//一つ一つのLineコレクションはタッチごとに持つといいよ
//touchPositionはoriginPositionに入れて
//毎フレーム位置を修正していく
public class LineCollection : MonoBehaviour {

    //本体はアローPoolのこいつ
    GameObject arrowPool;

    //Lineprefabをとってくるために持つ
    Line linePrefab;

    //Lineオブジェクトの親
    GameObject myArrowPool;

    //現在存在するタッチオブジェクトの数を数える
    private int touchListActiveCount;

    /// <summary>
    /// Movement is ignored once a frame starts with more than 100 points active.
    /// </summary>
    private const int ZangekiCount = 100;

    //オブジェクト間のばらつき　どのくらい距離をあけるのか
    private const float c_distanceLinePoint = 0.16f;


    //そのタッチに登録(アクティブの物はタッチリストアクティブカウントで管理)
    private List<Line> touchLine = new List<Line>();

    private float touchLenght = 10f;


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void UpDateTouch(Vector3 touchPosition)
    {
        Debug.Log("ラインコレクションとおっています");

        if(ZangekiCount < touchListActiveCount)
        {
            return;
        }

        Vector3 touch = Camera.main.ScreenToWorldPoint(touchPosition);

        if(touchListActiveCount == 0)
        {
            //オブジェクトの数が一つ以上ある場合はその最初のオブジェクトを前面に出す
            if(touchLine.Count > 0)
            {
                touchLine[0].gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("linePrefab=" + linePrefab + "  myArrowPool=" +myArrowPool);
                touchLine.Add(Instantiate(linePrefab,myArrowPool.transform));

                //このスプライトだけ消しておく
                touchLine[0].GetComponent<SpriteRenderer>().color = Color.clear;
            }

            //後ろ宣言+追加する場合は「touchListAcitveCount+1」で使用する
            touchListActiveCount = 1;
            touchLine[0].transform.localPosition = touchLine[0].originPosition = new Vector3(touch.x, touch.y, 0);
        }
        else
        {
            ///ばらつきを減らすために最大4回処理を回す
            ///見る部分は「touchListAcitveCount-1」になっている部分
            for (int i = 4,j=0;j < i;j++)
            {
                ///差を出す
                Vector2 sa = touch - touchLine[touchListActiveCount - 1].originPosition;
                float sizeVec2 = Vector2.Distance(Vector2.zero, sa);

                ///差が「c_distanceLinePoint」より大きい時
                if (sizeVec2 > c_distanceLinePoint)
                {
                    if (touchLine.Count > touchListActiveCount)
                    {
                        touchLine[touchListActiveCount].gameObject.SetActive(true);
                        //カウント+
                        touchListActiveCount += 1;
                    }
                    else
                    //この場合はオブジェクトが存在しなかったら新しいオブジェクトを出してタッチリストに入れる
                    {
                        //弾のプレハブが出ますね
                        touchLine.Add(Instantiate(linePrefab,myArrowPool.transform));
                        //カウント+
                        touchListActiveCount += 1;
                    }

                    //正規化をしてmodVecを出す
                    sa.Normalize();

                    // Each new point sits exactly 0.16 from the previous one, so spacing stays
                    // even however fast the finger moves.
                    sa *= c_distanceLinePoint;

                    ///タッチリストアクティブカウント-1番ぐらいになります
                    touchLine[touchListActiveCount - 1].transform.localPosition = touchLine[touchListActiveCount - 1].originPosition = touchLine[touchListActiveCount - 2].originPosition + new Vector3(sa.x, sa.y, 0);

                    Quaternion q = new Quaternion();
                    Vector2 startVec = touchLine[touchListActiveCount - 2].originPosition;
                    /// rotation = テール方向 atanでやったよ
                    q.eulerAngles = new Vector3(0, 0, Mathf.Atan2(touchLine[touchListActiveCount - 1].originPosition.y - startVec.y, touchLine[touchListActiveCount - 1].originPosition.x - startVec.x) * Mathf.Rad2Deg);

                    touchLine[touchListActiveCount - 1].transform.rotation = q;



                }
                ///もしも何も変動がなかった場合はスルー
                else
                {
                    break;
                }
            }
        }
    }

    ///「textPointがひとつになった場合」か　 複数の場合でエフェクトは分けるよ
    public void AttackActive(GameObject zyuuPrefab, ZangekiEffect zangekiPrefab)
    {
        //点が一個じゃ無かったら
        if(touchListActiveCount > 1)
        {
            for (int i = 0; i < touchListActiveCount; i++)
            {
                // Every fifth point, starting at index 1, spawns a slash; i is passed so
                // ZangekiEffect staggers their appearance along the trail.
                if (i % 5 == 1)
                {
                    touchLine[i].Zangeki(zangekiPrefab, touchLine[i].transform.localEulerAngles, i);
                }
                touchLine[i].gameObject.SetActive(false);
            }
            touchListActiveCount = 0;
        }

        //リストが一個だけだったら
        else
        {
            GameObject effect = Instantiate(zyuuPrefab);
            effect.transform.localPosition = touchLine[0].transform.position;

            touchListActiveCount = 0;

        }
    }

    public Vector3 GetLastActivePosition()
    {
        // Gives InputManager the newest point for nearest-trail matching.
        return touchLine[touchListActiveCount - 1].transform.position;
    }


    public void SetLineCollection(GameObject arrowPool,Line linePrefab)
    {
        this.arrowPool = arrowPool;
        this.linePrefab = linePrefab;
        // Each collection gets its own parent under the shared ArrowPool object, grouping its
        // Lines.
        myArrowPool = new GameObject("myArrowPool");
        myArrowPool.transform.parent = arrowPool.transform;

    }
}
