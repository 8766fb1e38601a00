/*
 * Spawns one enemy at start, then one more every four seconds until ten more exist, showing the
 * remaining spawn count on a UI text. Enemies report their removal through CheckEnemyList, which
 * calls GameSystem.GameOver once spawning has finished and the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyManager : MonoBehaviour {

    public static EnemyManager I;

    //敵のプレハブ
    [SerializeField]
    private Enemy enemyPrefab;

    private List<Enemy> enemy = new List<Enemy>();

    //敵の生成にかかる時間
    private float enemyGenerationTime = 4.0f;

    private int generationCount = 10;

    private float totalTime;

    [SerializeField]
    private Text enemyCountText;


	void Start () {
        I = this;

        totalTime = 0.0f;
        generationCount = 10;

        //敵スポーン
        enemy.Add(Instantiate(enemyPrefab));
    }
	

	void Update () {
        totalTime += Time.deltaTime;

        //敵スポーン
        if (totalTime > enemyGenerationTime && generationCount > 0)
        {
            enemy.Add(Instantiate(enemyPrefab));
            generationCount--;
            totalTime = 0.0f;
            enemyCountText.text = generationCount.ToString();
        }
    }

    /// <summary>
    /// Matches by reference, and the game-over check runs only when a match is removed, so an enemy
    /// that is not in the list never ends the game.
    /// </summary>
    public void CheckEnemyList(Enemy deleteEnemy)
    {
        for (int i = 0; i < enemy.Count; i++)
        {
            if(deleteEnemy == enemy[i])
            {
                enemy.Remove(enemy[i]);


                if (generationCount == 0 && enemy.Count == 0)
                {
                    GameSystem.I.GameOver();
                }
            }
        }
    }
}
