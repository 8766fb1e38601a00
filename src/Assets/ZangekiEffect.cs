/*
 * Shows a slash after a delay set by its trail index, enables its collider, then destroys it soon
 * after. SetZangeki must run before Update, setting position, a rotation offset by 130 degrees,
 * and both times.
 */
using UnityEngine;

public class ZangekiEffect : MonoBehaviour {

    private float setActiveTime;
    private float deletsTime;

    private float totalTime;
    private bool nowDraw;
    
    // Use this for initialization
    void Start () {
        totalTime = 0.0f;
        nowDraw = false;
	}
	
	// Update is called once per frame
	void Update () {
        totalTime += Time.deltaTime;
        if (!nowDraw &&setActiveTime < totalTime) {
            nowDraw = true;

            gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            gameObject.GetComponent<PolygonCollider2D>().enabled = true;
            
        }else if(nowDraw && totalTime> deletsTime)
        {
            Destroy(gameObject);
        }
	}

    public void SetZangeki(Vector3 position, Vector3 rotation,int count) {

        Vector3 fixedVec = new Vector3(0, 0, 130);

        transform.localPosition = position;
        transform.eulerAngles = rotation+fixedVec;
               
        
        //表示されるまでの時間
        setActiveTime = (count / 5) *0.01f;

        //エフェクト自体の消失する時間
        deletsTime = 0.009f + setActiveTime;


    }
    
}
