using UnityEngine;

/// <summary>
/// Holds the shared references and the run-wide counters that other scripts reach through the
/// static MainGame instance.
/// </summary>
public class GameScript : MonoBehaviour
{
    /// <summary>
    /// Instance to call this script's functions outside the script
    /// </summary>
    public static GameScript MainGame;

    /// <summary>
    /// Flag to let the main script know whether to update the game state
    /// </summary>
    public static bool GameStarted;

    public UIScript UIManager;
    public JoyStickScript JoyStickInput;
    public FloorsManagerScript FloorManager;
    public PlayerScript Player;
    public static float GameTime;
    public static int DoorsEntered;

    public Transform Walls;

    void Awake()
    {
        // Set in Awake so other scripts can use MainGame from their own Start or later.
        MainGame = this;
        Player.gameObject.SetActive(false);
    }
}
