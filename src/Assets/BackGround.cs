using UnityEngine;

public class BackGround : MonoBehaviour {

    [SerializeField]
    public GroundManager groundManeger;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            // Removing the collider first keeps later player contacts from triggering another
            // background swap.
            Destroy(gameObject.GetComponent<BoxCollider2D>());

            groundManeger.ChangeBackGround(gameObject);
        }
    }
}
