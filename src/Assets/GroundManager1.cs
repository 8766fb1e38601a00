/*
 * Spawns the next underground piece 16 units right of the given one and destroys the given one.
 * Prefabs are taken in list order by a rising count, so the first call uses index 1, and n calls
 * need a list of n + 1 entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundManager1 : MonoBehaviour {

    [SerializeField]
    private List<GameObject> BackGroundPrefab;

    [SerializeField]
    private List<GameObject> UnderGroundPrefab;

    private List<GameObject> nowBackGround;

    private const int nowBackGroundCount = 3;

    //今回表示されている地下
    private GameObject nowUnderGround;

    //生成に使用する地下のカウント
    private int nowUnderGroundCount;

    [SerializeField]
    private GameObject Player;

    private float UnderGroundInterVal = 16f;

    // Use this for initialization
    void Start () {
        nowUnderGround = GameObject.Find("Ornament/GroundManager/Ground");
	}

    // Update is called once per frame
    void Update () {
		
	}

    //地下が切り替わった時に次の地下を生成する
    public void ChangeUnderGround(GameObject ob)
    {
        nowUnderGroundCount++;

        nowUnderGround = Instantiate(UnderGroundPrefab[nowUnderGroundCount], transform);
        //背景を下に固定しておく
        nowUnderGround.transform.position = ob.transform.position + new Vector3(UnderGroundInterVal, 0, 0);

        Destroy(ob);
    }
}
