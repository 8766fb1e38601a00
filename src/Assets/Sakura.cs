using UnityEngine;

public class Sakura : MonoBehaviour {

    private int count;

	// Use this for initialization
	void Start () {
        count = 0;
	}
	
	// Update is called once per frame
	void Update () {
        count++;

        // Destroyed on the ninth Update, so lifetime depends on frame rate.
        if(count > 8*1)
        {
            Destroy(gameObject);
        }
    }
}
