/*
 * Moves the player from joystick input while a game runs, advances the game clock and picks the
 * walk animation, facing and eyes. A tagged floor trigger sends the floor manager up or down and
 * sets FloorCompleted, which the next Update clears after returning the player to
 * StartingPosition. Door triggers switch wall collisions off while any door overlaps the player.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// Starting position when initialized
    /// </summary>
    public Vector3 StartingPosition;

    public BoxCollider2D PlayerCollider;
    public Animator PlayerAnim;
    public GameObject EyeL;
    public GameObject EyeR;

    bool FloorCompleted;
    int EnterCount;

    /// <summary>
    /// Puts the player back in its start state for a new game, with walls colliding again.
    /// </summary>
    public void Reset()
    {
        EyeL.SetActive(true);
        EyeR.SetActive(true);
        PlayerAnim.SetTrigger("Idle");
        PlayerAnim.speed = 1.0f;
        IgnorWalls(false);
        transform.position = StartingPosition;
        FloorCompleted = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameScript.GameStarted)
        {
            // GameTime adds up seconds only while the game runs, and UpdateTimeUI formats it for
            // the HUD each frame.
            GameScript.GameTime += Time.deltaTime;
            GameScript.MainGame.UIManager.UpdateTimeUI();

            // IsMoving is checked first because the threshold and direction getters read touch 0.
            // The 0.1 dead zone keeps the player idle while the stick stays within a tenth of the
            // joystick radius.
            if (!FloorCompleted && GameScript.MainGame.JoyStickInput.IsMoving() && GameScript.MainGame.JoyStickInput.JoyStickThreshHold() > 0.1f)
            {
                Vector3 dir = GameScript.MainGame.JoyStickInput.JoyStickDirection();
                // Animation speed grows with stick distance: 0.5 + 0.1 * 3 = 0.8 just past the
                // dead zone, up to 0.5 + 1 * 3 = 3.5 at full tilt.
                PlayerAnim.speed = 0.5f + (GameScript.MainGame.JoyStickInput.JoyStickThreshHold() * 3.0f);

                if (Mathf.Abs(dir.y) > Mathf.Abs(dir.x))
                {
                    // The eyes change only once the front walk state is already playing: hidden
                    // when moving up (dir.y >= 0), shown when moving down.
                    if (PlayerAnim.GetCurrentAnimatorStateInfo(0).IsName("Player_MoveFront"))
                    {
                        if (dir.y >= 0)
                        {
                            EyeL.SetActive(false);
                            EyeR.SetActive(false);
                        }
                        else
                        {
                            EyeL.SetActive(true);
                            EyeR.SetActive(true);
                        }
                    }

                    PlayerAnim.SetTrigger("MoveFront");
                }
                else
                {
                    EyeL.SetActive(false);
                    EyeR.SetActive(true);

                    // A 180 degree turn about y mirrors the player to face left; otherwise it
                    // faces right.
                    if (dir.x < 0)
                    {
                        transform.rotation = Quaternion.Euler(0, 180, 0);
                    }
                    else
                    {
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }

                    PlayerAnim.SetTrigger("MoveSide");
                }

                // The step each frame is the unit direction times threshold / 20, so at full tilt
                // the player moves 0.05 units per frame.
                transform.position += GameScript.MainGame.JoyStickInput.JoyStickDirection() / 20.0f * GameScript.MainGame.JoyStickInput.JoyStickThreshHold();
            }
            else
            {
                PlayerAnim.SetTrigger("Idle");
                PlayerAnim.speed = 1.0f;
            }

            // A floor trigger sets FloorCompleted, and this reset sends the player back to
            // StartingPosition, restores wall collisions and allows the next floor change.
            if (FloorCompleted)
            {
                PlayerAnim.SetTrigger("Idle");
                PlayerAnim.speed = 1.0f;
                IgnorWalls(false);
                transform.position = StartingPosition;
                FloorCompleted = false;
            }
        }
    }

    void IgnorWalls(bool ignore)
    {
        for (int i = 0; i < GameScript.MainGame.Walls.childCount; i++)
        {
            Physics2D.IgnoreCollision(PlayerCollider, GameScript.MainGame.Walls.GetChild(i).GetComponent<BoxCollider2D>(), ignore);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        switch(other.gameObject.tag)
        {
            case "GoUp1":
                {
                    // Only the first floor trigger touched counts; later ones are ignored until
                    // Update clears FloorCompleted.
                    if (!FloorCompleted)
                    {
                        FloorCompleted = true;
                        GameScript.MainGame.FloorManager.GoUp(1);
                        Debug.Log("Go Up 1");
                    }
                    break;
                }

            case "GoUp2":
                {
                    if (!FloorCompleted)
                    {
                        FloorCompleted = true;
                        GameScript.MainGame.FloorManager.GoUp(2);
                        Debug.Log("Go Up 2");
                    }
                    break;
                }

            case "GoUp3":
                {
                    if (!FloorCompleted)
                    {
                        FloorCompleted = true;
                        GameScript.MainGame.FloorManager.GoUp(3);
                        Debug.Log("Go Up 3");
                    }
                    break;
                }

            case "GoUp4":
                {
                    if (!FloorCompleted)
                    {
                        FloorCompleted = true;
                        GameScript.MainGame.FloorManager.GoUp(4);
                        Debug.Log("Go Up 4");
                    }
                    break;
                }

            case "GoUp5":
                {
                    if (!FloorCompleted)
                    {
                        FloorCompleted = true;
                        GameScript.MainGame.FloorManager.GoUp(5);
                        Debug.Log("Go Up 5");
                    }
                    break;
                }

            case "GoDown":
                {
                    if (!FloorCompleted)
                    {
                        FloorCompleted = true;
                        GameScript.MainGame.FloorManager.GoDown();
                        Debug.Log("Go Down");
                    }
                    break;
                }

            case "Door":
                {
                    // EnterCount tracks overlapping door triggers, because two doors can be
                    // touched at once.
                    EnterCount++;
                    IgnorWalls(true);
                    Debug.Log("Enter Door");
                    break;
                }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        switch (other.gameObject.tag)
        {
            case "Door":
                {
                    EnterCount--;

                    // Walls collide again only when the last door is left. If the player enters
                    // two doors and leaves one, EnterCount stays at 1 and walls stay ignored.
                    if (EnterCount == 0)
                    {
                        IgnorWalls(false);
                        Debug.Log("Exit Door");
                    }
                    break;
                }
        }
    }
}
