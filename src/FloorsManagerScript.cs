using UnityEngine;

public class FloorsManagerScript : MonoBehaviour
{
    /// <summary>
    /// All the door marker positions
    /// </summary>
    public Transform DoorMarkers;

    public Transform CheatMarker;

    public AudioSource Audio;
    public AudioClip GoUpSound;
    public AudioClip GoDownSound;

    public int CurrentFloorNum { get; set; }

    /// <summary>
    /// Initializes all the floors
    /// </summary>
    public void InitFloors()
    {
        // Every floor is reshuffled, then all but the last child are hidden; the last child is the
        // top floor where a run begins.
        foreach (Transform floor in transform)
        {
            FloorScript script = floor.GetComponent<FloorScript>();
            script.InitFloor();

            if (floor.GetSiblingIndex() < transform.childCount - 1)
            {
                floor.gameObject.SetActive(false);
            }
        }

        // The floor number equals the child count, so with ten floors the run starts at "FLOOR 10"
        // on child index 9.
        CurrentFloorNum = transform.childCount;
        transform.GetChild(CurrentFloorNum - 1).gameObject.SetActive(true);
        GameScript.MainGame.UIManager.FloorNumText.text = "FLOOR " + CurrentFloorNum;
        GameScript.MainGame.UIManager.FloorNumText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Function to handle when a player finished a floor and goes down
    /// </summary>
    public void GoDown()
    {
        // Every door taken counts, whether it leads up or down.
        GameScript.DoorsEntered++;
        GameScript.MainGame.UIManager.DoorsEnteredText.text = GameScript.DoorsEntered.ToString();

        transform.GetChild(CurrentFloorNum - 1).gameObject.SetActive(false);
        Debug.Log(transform.GetChild(CurrentFloorNum - 1).name + "COMPLETED!");

        // Floor 1 is the bottom; leaving it ends the run instead of activating another floor.
        if (CurrentFloorNum > 1)
        {
            CurrentFloorNum--;
            transform.GetChild(CurrentFloorNum - 1).gameObject.SetActive(true);
            GameScript.MainGame.UIManager.FloorNumText.text = "FLOOR " + CurrentFloorNum;

            if (SaveLoadScript.SoundOption)
            {
                Audio.PlayOneShot(GoDownSound);
            }
        }
        else
        {
            GameScript.MainGame.UIManager.GameOver();
        }
    }

    /// <summary>
    /// Function to handle when a player finished a floor and goes up
    /// </summary>
    public void GoUp(int numFloors)
    {
        GameScript.DoorsEntered++;
        GameScript.MainGame.UIManager.DoorsEnteredText.text = GameScript.DoorsEntered.ToString();

        Debug.Log("UP");

        // A jump that would pass floor 10 leaves the player on the current floor, still shown. For
        // example, from floor 8, GoUp(3) would need floor 11.
        if (CurrentFloorNum + numFloors <= 10)
        {
            transform.GetChild(CurrentFloorNum - 1).gameObject.SetActive(false);
            CurrentFloorNum += numFloors;
            transform.GetChild(CurrentFloorNum - 1).gameObject.SetActive(true);
            GameScript.MainGame.UIManager.FloorNumText.text = "FLOOR " + CurrentFloorNum;
        }

        if (SaveLoadScript.SoundOption)
        {
            Audio.PlayOneShot(GoUpSound);
        }
    }

    /// <summary>
    /// Get random door position
    /// </summary>
    /// <returns>Transform position of random door</returns>
    public Transform GetRandomDoorMarker()
    {
        // Random.Range with int arguments excludes the upper bound, so any child index from 0 to
        // childCount - 1 can be picked.
        return DoorMarkers.GetChild(Random.Range(0, DoorMarkers.childCount));
    }
}
