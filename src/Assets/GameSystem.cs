/*
 * Holds the scene-wide singleton I, set in Start, which gives other scripts the player and its
 * position and handles game over by showing text, hiding the player's sprite and disabling the
 * Player component.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSystem : MonoBehaviour {

    public static GameSystem I;

    //プレイヤー情報を把握しておく
    [SerializeField]
    private Player player;

    [SerializeField]
    private Text debugText;

	void Start () {
        I = this;
	}
	

	void Update () {

	}

    public void LoadScene()
    {
        UnityEngine.Application.LoadLevel("prototype");
    }


    public void GameOver()
    {
        debugText.text = "GameOver";
        player.GetComponent<SpriteRenderer>().color = Color.clear;
        player.enabled = false;
    }


    //////////////////////////////////////

    public Vector3 GetPlayerPosition()
    {
        return player.ReturnPosition();
    }

    ////////////

    public Player GetPlayer()
    {
        return player;
    }
}
