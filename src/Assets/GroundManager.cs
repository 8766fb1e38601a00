/*
 * Keeps the ground endless by spawning the next background or underground piece when the player
 * touches a trigger piece. Prefabs alternate between index 0 and 1 of each list by count modulo 2,
 * so each list needs at least two entries. Each new piece gets this manager assigned back so that
 * it can trigger the next change.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundManager : MonoBehaviour {

    [SerializeField]
    private List<GameObject> backGroundPrefab;

    [SerializeField]
    private List<GameObject> underGroundPrefab;

    [SerializeField]
    private GameObject nowBackGround;

    [SerializeField]
    private GameObject oldBackGround;

    private int nowBackGroundCount;

    [SerializeField]
    private GameObject underGround;

    private int nowUnderCount;

    // Use this for initialization
    void Start () {
        
	}

    
    // Update is called once per frame
    void Update () {
		
	}

    ///地下が切り替わった時に次の地下を生成する
    public void ChangeUnderGround(GameObject ob)
    {
        nowUnderCount++;

        underGround = Instantiate(underGroundPrefab[nowUnderCount%2],transform);

        //背景を下に固定しておく
        underGround.transform.position = ob.transform.position + new Vector3(13f, 0, 0);

        UnderGround undergr =underGround.transform.Find("ChangeRange").gameObject.GetComponent<UnderGround>();
        undergr.groundManeger = this;
        undergr.parentGround = underGround;

        Destroy(ob);
    }


    public void ChangeBackGround(GameObject backGround)
    {
        nowBackGroundCount++;

        //対象になったやつはぶっ壊してよし
        Destroy(oldBackGround);


        oldBackGround = nowBackGround;
        // Two backgrounds are kept: the one just reached becomes old and is destroyed on the next
        // change, and the new one is placed 21 units to the right of it.
        nowBackGround = Instantiate(backGroundPrefab[nowBackGroundCount % 2], transform);
        nowBackGround.transform.position = oldBackGround.transform.position + new Vector3(21f,0,0);
        nowBackGround.GetComponent<BackGround>().groundManeger = this;
    }
    

}
