/*
 * Runs the menus and the in-game HUD. StartGame brings up the floors and walls, resets the
 * counters and shows the player. GameOver hides them, copies the HUD text into the results panel,
 * starts the completed music, and updates and saves the best-run records. Music starts only after
 * the terms are accepted, either at Start from the saved flag or in AcceptTerms. TimeToHMS formats
 * whole seconds for both the HUD and the record texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScript : MonoBehaviour
{
    /// <summary>
    /// GameObject containing the menu there is only one menu in the game and it is switched as needed
    /// </summary>
    public GameObject Menu;
    public GameObject MainMenu;
    public GameObject OptionsMenu;
    public GameObject TermsPrompt;

    /// <summary>
    /// Text to update the floor number in the title for the player
    /// </summary>
    public Text FloorNumText;

    /// <summary>
    /// Text to update the doors entered for the player
    /// </summary>
    public Text DoorsEnteredText;

    /// <summary>
    /// Text to update the time the player took to complete
    /// </summary>
    public Text TimeText;

    public GameObject NewRecord;
    public GameObject NewLowestTime;
    public GameObject NewLowestDoorsEntered;

    /// <summary>
    /// Text to update the final time the player took to complete
    /// </summary>
    public Text FinalTime;

    /// <summary>
    /// Text to update the final doors entered the player went through
    /// </summary>
    public Text FinalDoorsEntered;

    public Text LowestTime_Time;
    public Text LowestTime_DoorsEntered;

    public Text LowestDoorsEntered_Time;
    public Text LowestDoorsEntered_DoorsEntered;


    public MusicManagerScript Music;
    public AudioSource Sound;

    private void Start()
    {
        // The HUD and the results panel are the parents of these texts, and both start hidden.
        FloorNumText.transform.parent.gameObject.SetActive(false);
        FinalDoorsEntered.transform.parent.gameObject.SetActive(false);

        OptionsMenu.SetActive(false);

        // With no saved record the -1 sentinel shows as "-1": TimeToHMS(-1) gives seconds = -1 and
        // no minutes or hours.
        LowestTime_Time.text = TimeToHMS(SaveLoadScript.LowestTime.Time);
        LowestTime_DoorsEntered.text = SaveLoadScript.LowestTime.DoorsEntered.ToString();
        LowestDoorsEntered_Time.text = TimeToHMS(SaveLoadScript.LowestDoorsEntered.Time);
        LowestDoorsEntered_DoorsEntered.text = SaveLoadScript.LowestDoorsEntered.DoorsEntered.ToString();

        // Without accepted terms the prompt stays up and music waits for AcceptTerms.
        if (SaveLoadScript.Terms)
        {
            TermsPrompt.SetActive(false);

            if (SaveLoadScript.MusicOption)
            {
                Music.DefaultMusic.Play();
            }
        }
    }

    public void AcceptTerms()
    {
        SaveLoadScript.Terms = true;
        SaveLoadScript.Save();

        TermsPrompt.SetActive(false);

        if (SaveLoadScript.MusicOption)
        {
            Music.DefaultMusic.Play();
        }
    }

    public void PlayClickSound()
    {
        if (SaveLoadScript.SoundOption)
        {
            Sound.Play();
        }
    }

    public void StartGame()
    {
        Music.TransitionDefaultMusic();

        Menu.SetActive(false);
        MainMenu.SetActive(false);
        GameScript.MainGame.FloorManager.gameObject.SetActive(true);
        GameScript.MainGame.Walls.gameObject.SetActive(true);

        // InitFloors runs while GameStarted is still false, so floors enabled here do not move the
        // cheat marker; floors shown later by GoUp or GoDown do.
        GameScript.MainGame.FloorManager.InitFloors();

        // The counters are reset before GameStarted turns on, because the player's Update adds to
        // GameTime only once it is true.
        GameScript.GameTime = 0;
        GameScript.DoorsEntered = 0;
        GameScript.GameStarted = true;

        GameScript.MainGame.Player.Reset();
        GameScript.MainGame.Player.gameObject.SetActive(true);

        DoorsEnteredText.text = "0";
        TimeText.text = "0";

        FloorNumText.transform.parent.gameObject.SetActive(true);
    }

    public void GameOver()
    {
        Music.StartCompletedMusic();

        // Clearing GameStarted stops the player's clock and movement and makes the joystick hide
        // itself.
        GameScript.GameStarted = false;
        GameScript.MainGame.FloorManager.gameObject.SetActive(false);
        GameScript.MainGame.Walls.gameObject.SetActive(false);

        FloorNumText.transform.parent.gameObject.SetActive(false);

        // The final values are the HUD strings as shown, so FinalTime is already in TimeToHMS
        // form.
        FinalDoorsEntered.text = DoorsEnteredText.text;
        FinalTime.text = TimeText.text;

        FinalDoorsEntered.transform.parent.gameObject.SetActive(true);

        Menu.SetActive(true);
        GameScript.MainGame.Player.gameObject.SetActive(false);

        UpdateLowestStats();
    }

    void UpdateLowestStats()
    {
        // A run replaces the time record when it is faster or when no record exists (-1), and the
        // record also keeps that run's door count.
        if (GameScript.GameTime < SaveLoadScript.LowestTime.Time || SaveLoadScript.LowestTime.Time == -1)
        {
            SaveLoadScript.LowestTime.Time = GameScript.GameTime;
            SaveLoadScript.LowestTime.DoorsEntered = GameScript.DoorsEntered;

            LowestTime_Time.text = TimeText.text;
            LowestTime_DoorsEntered.text = DoorsEnteredText.text;

            NewLowestTime.SetActive(true);
        }
        else
        {
            NewLowestTime.SetActive(false);
        }

        // The same rule applies to fewest doors. Each record stores both values of the run that
        // set it, so one run can set both records.
        if (GameScript.DoorsEntered < SaveLoadScript.LowestDoorsEntered.DoorsEntered || SaveLoadScript.LowestDoorsEntered.DoorsEntered == -1)
        {
            SaveLoadScript.LowestDoorsEntered.Time = GameScript.GameTime;
            SaveLoadScript.LowestDoorsEntered.DoorsEntered = GameScript.DoorsEntered;

            LowestDoorsEntered_Time.text = TimeText.text;
            LowestDoorsEntered_DoorsEntered.text = DoorsEnteredText.text;

            NewLowestDoorsEntered.SetActive(true);
        }
        else
        {
            NewLowestDoorsEntered.SetActive(false);
        }

        // NewRecord shows if either record was beaten in this run.
        if (NewLowestDoorsEntered.activeSelf || NewLowestTime.activeSelf)
        {
            NewRecord.SetActive(true);
        }
        else
        {
            NewRecord.SetActive(false);
        }

        SaveLoadScript.Save();
    }

    public void EnableOptionsMenu(bool enable)
    {
        OptionsMenu.SetActive(enable);
    }

    public string TimeToHMS(float time)
    {
        // The time is truncated to whole seconds. For example, 3725.4 gives seconds 5, minutes 62
        // and hours 1, then minutes 2, so the result is "1:02:05".
        int seconds = (int)time % 60;
        int minutes = (int)time / 60;
        int hours = minutes / 60;

        minutes = minutes % 60;

        string hoursString = hours.ToString();
        string minutesString = minutes.ToString();
        string secondsString = seconds.ToString();

        if (hours > 0)
        {
            if (minutes < 10)
            {
                minutesString = "0" + minutesString;
            }

            if (seconds < 10)
            {
                secondsString = "0" + secondsString;
            }

            return hoursString + ":" + minutesString + ":" + secondsString;
        }
        else
        {
            // Without hours, minutes get no leading zero: 95 gives "1:35". Under a minute only the
            // seconds show, so 42 gives "42".
            if (minutes > 0)
            {
                if (seconds < 10)
                {
                    secondsString = "0" + secondsString;
                }

                return minutesString + ":" + secondsString;
            }
            else
            {
                return secondsString;
            }
        }
    }
    public void UpdateTimeUI()
    {
        TimeText.text = TimeToHMS(GameScript.GameTime);
    }
}
