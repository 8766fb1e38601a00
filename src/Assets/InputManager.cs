/*
 * Tracks each finger as a LineCollection trail and fires that trail's attack when the finger
 * lifts. Each frame it compares Input.touchCount with last frame's count. With equal counts,
 * trails receive positions by index. New touches raise the active count and create trails when
 * needed. Fewer touches run ChangeTouchLine, which matches remaining touches to the nearest active
 * trails, attacks the unmatched ones, and reorders the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class InputManager : MonoBehaviour {

    [SerializeField]
    private Line linePrefab;

    [SerializeField]
    private Text text;

    [SerializeField]
    private Text debugText;

    [SerializeField]
    private GameObject zyuuPrefab;

    [SerializeField]
    private ZangekiEffect zangekiPrefab;


    [SerializeField]
    private GameObject SliceTestObject;

    private GameObject arrowPool;

    List<LineCollection> touchTotalLine = new List<LineCollection>();

    //オブジェクトで存在する(アクティブになっているもの)
    private int touchListActiveCount;

    /// <summary>
    /// Touch count from the previous frame; it decides which branch Update takes.
    /// </summary>
    private int oldTouchCount;


    // Use this for initialization
    void Start () {
        oldTouchCount = 0;
        arrowPool = GameObject.Find("ArrowPool");
	}

    // Update is called once per frame
    void Update () {

        //タッチカウントが変わらなかった場合
        if (oldTouchCount == Input.touchCount)
        {
            for (int i = 0; i < oldTouchCount; i++)
            {
                touchTotalLine[i].UpDateTouch(Input.touches[i].position);
            }
        }
        //多い場合
        else if (oldTouchCount < Input.touchCount)
        {
            // A trail is created only when the list is shorter than the touch count, so trails
            // left by released touches are reused. No position is passed on the frame a touch
            // appears.
            for (int i = 0; i < Input.touchCount - oldTouchCount; i++)
            {
                if (touchTotalLine.Count < Input.touchCount)
                {
                    touchTotalLine.Add(new LineCollection());
                    touchTotalLine[touchTotalLine.Count - 1].SetLineCollection(arrowPool, linePrefab);
                    debugText.text = "タッチポイント追加しました=" + touchTotalLine.Count;

                }
                touchListActiveCount += 1;
            }
        }
        //changeが減った時
        else
        {
            ChangeTouchLine();
            for (int i = 0; i < Input.touchCount; i++)
            {
                touchTotalLine[i].UpDateTouch(Input.touches[i].position);
            }

        }

        text.text = "oldTouchCount=" + oldTouchCount.ToString();
        oldTouchCount = Input.touchCount;

    }


    void ChangeTouchLine()
    {
        //消えた数
        int disappearedCount = oldTouchCount - Input.touchCount;

        ////////////////////////////////
        //仕分け場所

        List<LineCollection> poping = new List<LineCollection>();
        List<int> numberBox = new List<int>();


        for (int i = 0; i < Input.touchCount; i++)
        {

            Vector3 oldTouch = Camera.main.ScreenToWorldPoint(Input.touches[i].position);

            //全てのアクティブな座標を見て、一番近いものを探す
            int targetNumber = 99;
            float minLength = float.MaxValue;

            /////////////////////////
            //今度はアクティブ中の座標すべてを見る

            for (int j = 0; j < touchListActiveCount; j++)
            {

                //jが既に割り当て済みだったらば　スルー
                if (CheckSufferNumber(numberBox, j))
                {
                    continue;
                }

                // Greedy matching: earlier entries in Input.touches choose first, and trails
                // already taken are skipped, so each trail goes to at most one touch.
                float distance = Vector2.Distance(oldTouch, touchTotalLine[j].GetLastActivePosition());

                //今見ているもの比べて小さければ入れ替える
                if (minLength > distance)
                {
                    targetNumber = j;
                    minLength = distance;
                }
                
            }
            numberBox.Add(targetNumber);
        }

        Debug.Log("どのやつが話されたのか検索");

        // Active trails that no remaining touch claimed belong to lifted fingers.
        List<int> surround = new List<int>();

        for (int i = 0; i < touchListActiveCount; i++)
        {
            if (!CheckSufferNumber(numberBox, i))
            {
                //消したいもの
                surround.Add(i);
            }
        }

        //surroundの数だけeffectを生成します
        for (int i = 0; i < surround.Count; i++)
        {
            touchTotalLine[surround[i]].AttackActive(zyuuPrefab,zangekiPrefab);
        }


        //置き換える
        poping.AddRange(touchTotalLine);
        // poping keeps the old order, so reads stay correct while touchTotalLine is overwritten;
        // e.g. two trails, with the remaining touch nearest trail 1, becomes order [1, 0].
        for (int i = 0; i < numberBox.Count; i++)
        {
            touchTotalLine[i] = poping[numberBox[i]];
        }
        //離されたものはその後ろに
        for (int i = 0; i < surround.Count; i++)
        {
            touchTotalLine[numberBox.Count + i] = poping[surround[i]];
        }

        // Released trails stay in the list past the active count and are reused by later touches.
        touchListActiveCount -= disappearedCount;

        /////////////////////////////////
        
    }




    /// <summary>
    /// Linear membership test over the indices already assigned.
    /// </summary>
    bool CheckSufferNumber(List<int> checkNumber,int nowI) {
        for (int j = 0; j < checkNumber.Count; j++)
        {
            if (nowI == checkNumber[j])
            {
                return true;
            }
        }
        return false;
    }


}
