using UnityEngine;

public class UnderGround : MonoBehaviour {

    [SerializeField]
    public GroundManager groundManeger;

    //UnderGroundのゲームオブジェクト自体のゴミほりに使います
    [SerializeField]
    public GameObject parentGround;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {

    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag == "Player")
        {
            // Passes the whole ground parent, which the manager destroys after placing the next
            // one.
            groundManeger.ChangeUnderGround(parentGround);
        }
    }
}
