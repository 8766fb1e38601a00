using UnityEngine;

public class Line : MonoBehaviour {

    //入れる前のオリジナルのポジション
    public Vector3 originPosition;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Spawns an effect at this point; count sets its delay.
    /// </summary>
    public void Zangeki(ZangekiEffect obj,Vector3 rotation, int count)
    {
        ZangekiEffect obj2 = Instantiate(obj);
        obj2.SetZangeki(transform.localPosition, rotation,count);
    }

    public void AddPosition(Vector3 addVec)
    {
        // Shifts in world space, not local space.
        gameObject.transform.position += addVec;
    }
}
