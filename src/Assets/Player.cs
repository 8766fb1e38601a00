/*
 * Holds the player's hit points and hit flash. Touching an Enemy trigger lowers HP, hides one
 * hpList entry, and calls GameOver at zero. Setting hasDamage from outside makes Update alternate
 * the sprite between white and red every 0.1 seconds for half a second, then restore white.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {

    //プレイヤーのHP
    public int playerHP;

    private const int MaxHp = 3;

    //移動速度
    private const float moveSpeed = 0.1f;

    [SerializeField]
    private List<GameObject> hpList;

    public bool hasDamage;

    private SpriteRenderer spriteRenderer;

    //ダメージを受けた瞬間から保存しておく
    private float damageSaveTime;

    private float totalTime;



    // Use this for initialization
    void Start ()
    {
        playerHP = MaxHp;
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update ()
    {
        MovePlayer();
    }

    void MovePlayer()
    {
        if (hasDamage)
        {
            DamageEffect();
        }
    }

    void DamageEffect()
    {
        //0.5秒間の点滅時間
        float aTime = 0.5f;

        // Reuses moveSpeed as the blink interval, so changing it also changes the flash rate.
        float dTime = moveSpeed;

        damageSaveTime += Time.deltaTime;
        totalTime += Time.deltaTime;

        if (damageSaveTime > dTime)
        {

            if (spriteRenderer.color == Color.white)
            {
                spriteRenderer.color = Color.red;
            }
            else
            {
                spriteRenderer.color = Color.white;
            }
            damageSaveTime = 0.0f;
        }

        if(totalTime > aTime)
        {
            // Resets both timers so the next hit starts a full half-second flash.
            hasDamage = false;
            damageSaveTime = 0.0f;
            totalTime = 0.0f;
            spriteRenderer.color = Color.white;
        }
    }

    public Vector3 ReturnPosition()
    {
        return gameObject.transform.localPosition;
    }


    public float RetuenLocalPositionX()
    {
        return gameObject.transform.localPosition.x;
    }


    //通常時のダメージ
    void DamegeHP()
    {
        playerHP--;

        //HPの表示のアクティブを決める
        hpList[playerHP].SetActive(false);



        if(playerHP == 0)
        {
            GameSystem.I.GameOver();
        }
    }



    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.tag == "Enemy")
        {
            DamegeHP();
        }
    }
}
