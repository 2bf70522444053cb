/*
 * Handles the options panel: toggles the sound and music settings and saves each change at once,
 * shows or hides the credits page and opens external pages. Start sets the crossed-out icons from
 * the saved options.
 */
using UnityEngine;

public class OptionMenuScript : MonoBehaviour
{
    public GameObject SoundNotIcon;
    public GameObject MusicNotIcon;
    public GameObject CreditsPage;

    private void Start()
    {
        CreditsPage.SetActive(false);
        SoundNotIcon.SetActive(!SaveLoadScript.SoundOption);
        MusicNotIcon.SetActive(!SaveLoadScript.MusicOption);
    }

    public void EnableCreditsPage(bool enable)
    {
        CreditsPage.SetActive(enable);
    }

    public void SoundToggle()
    {
        // The icon is set from the old value before the flip, so turning sound off (true to false)
        // shows the icon.
        SoundNotIcon.SetActive(SaveLoadScript.SoundOption);
        SaveLoadScript.SoundOption = !SaveLoadScript.SoundOption;
        SaveLoadScript.Save();
    }

    public void MusicToggle()
    {
        MusicNotIcon.SetActive(SaveLoadScript.MusicOption);
        SaveLoadScript.MusicOption = !SaveLoadScript.MusicOption;
        SaveLoadScript.Save();

        // When music is turned on, the default track plays while the main menu is showing and the
        // completed track plays otherwise; turning music off stops both.
        if (SaveLoadScript.MusicOption)
        {
            if (GameScript.MainGame.UIManager.MainMenu.activeSelf)
            {
                GameScript.MainGame.UIManager.Music.DefaultMusic.Play();
            }
            else
            {
                GameScript.MainGame.UIManager.Music.CompletedMusic.Play();
            }
        }
        else
        {
            GameScript.MainGame.UIManager.Music.StopAllMusic();
        }
    }

    public void GoToTerms()
    {
        Application.OpenURL("https://www.gamestudio.example/terms-of-service/");
    }

    public void GoToPolicy()
    {
        Application.OpenURL("https://www.gamestudio.example/privacy-policy/");
    }

    public void StoreDevPage()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }
}
