/*
 * Moves an enemy straight toward the player at a fixed speed, and slices its sprite once an
 * Attack-tagged trigger has crossed it. OnTriggerEnter2D records the first and latest attack
 * positions and sets isHit. Update slices only after the end point has stayed put for a frame,
 * then disables physics pieces on the fragments. Touching the player removes the enemy from
 * EnemyManager's list, flags damage on the player and destroys the enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour {

    private int hp;

    private Vector3 sliceStratPosition;
    private Vector3 sliceEndPosition; 
    private Vector3 oldPostion;

    public int HP
    {
        get { return hp; }
    }

    private bool isHit;

    private int testCount;

	void Start () {
        hp = 1;
        isHit = false;
        sliceStratPosition = sliceEndPosition = Vector3.zero;
    }
	
	
	void Update () {
        Vector3 vec = GameSystem.I.GetPlayerPosition() - transform.localPosition;

        // Only x and y count toward the length, and dividing by it makes each step exactly 0.05
        // units long; e.g. vec (3,4) moves the enemy by (0.03,0.04).
        float length = Mathf.Sqrt(Mathf.Pow(vec.x, 2.0f) + Mathf.Pow(vec.y, 2.0f));
        float speed = 0.05f;
        transform.localPosition += new Vector3(vec.x * (speed / length), vec.y * (speed / length), 0.0f);

        if (isHit)
        {
            //こうすることで、2回に一回あたり判定をしている
            if (oldPostion == sliceEndPosition)
            {
                testCount++;

                List<SpriteSlicer2DSliceInfo> infos = new List<SpriteSlicer2DSliceInfo>();
                var oldSliceEndPosition = sliceEndPosition;
                // Extends the cut line one segment past each end so it crosses the whole sprite;
                // e.g. start (0,0), end (1,0) becomes start (-1,0), end (2,0).
                sliceEndPosition += (sliceEndPosition - sliceStratPosition);
                sliceStratPosition += (oldSliceEndPosition - sliceEndPosition);
                SpriteSlicer2D.SliceSprite(sliceStratPosition, sliceEndPosition, gameObject, true, 5, ref infos);
                isHit = false;
                foreach (var info in infos)
                {
                    EnemyManager.I.CheckEnemyList(this);
                    foreach (var childObj in info.ChildObjects)
                    {
                        childObj.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
                        Destroy(childObj.GetComponent<SlicedSprite>());
                        Destroy(childObj.GetComponent<PolygonCollider2D>());
                    }
                }
            }
            // Stored after the comparison, so the slice runs only on a frame where no new Attack
            // trigger has moved the end point since the previous frame.
            oldPostion = sliceEndPosition;


        }
    }

    public Vector3 GetPosition()
    {
        return gameObject.transform.localPosition;
    }


    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.tag == "Attack")
        {
            //最初の場所かどうか
            if (sliceStratPosition == Vector3.zero)
            {
                sliceStratPosition = c.transform.position;
            }
            sliceEndPosition = c.transform.position;
            isHit = true;
            
        }
        else if(c.tag =="Player")
        {
            //リストから削除
            EnemyManager.I.CheckEnemyList(this);
            GameSystem.I.GetPlayer().hasDamage = true;
            Destroy(gameObject);
        }
    }
}
