/*
 * Keeps the player options and the two best-run records in static fields that other scripts read
 * and write, and stores them as JSON in info.dat under the persistent data path. Awake sets
 * default records, then Load replaces them with whatever the file holds.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

[System.Serializable]
public class ScoreData
{
    public int DoorsEntered;
    public float Time;

    /// <summary>
    /// A value of -1 marks a record with no run yet, and UpdateLowestStats treats any result as
    /// beating it.
    /// </summary>
    public ScoreData()
    {
        DoorsEntered = -1;
        Time = -1;
    }
}

[System.Serializable]
class SaveData
{
    public List<bool> GeneralBoolData;
    public ScoreData LowestDoorsEntered;
    public ScoreData LowestTime;
}

public class SaveLoadScript : MonoBehaviour
{
    public static bool Terms = false;
    public static bool SoundOption = true;
    public static bool MusicOption = true;
    public static bool TutorialShown = false;

    public static ScoreData LowestDoorsEntered;
    public static ScoreData LowestTime;

    private void Awake()
    {
        LowestDoorsEntered = new ScoreData();
        LowestTime = new ScoreData();
        Load();
    }

    public static void Save()
    {
        SaveData data = new SaveData();
        data.GeneralBoolData = new List<bool>();

        // The list is positional: Load maps index 0 to Terms, 1 to SoundOption, 2 to MusicOption
        // and 3 to TutorialShown, so this order must not change.
        data.GeneralBoolData.Add(Terms);
        data.GeneralBoolData.Add(SoundOption);
        data.GeneralBoolData.Add(MusicOption);
        data.GeneralBoolData.Add(TutorialShown);
        data.LowestDoorsEntered = LowestDoorsEntered;
        data.LowestTime = LowestTime;

        // Every save rewrites the whole file with the current state.
        File.WriteAllText(Application.persistentDataPath + "/info.dat", JsonUtility.ToJson(data));
    }

    public static void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/info.dat"))
        {
            SaveData data;

            try
            {
                data = JsonUtility.FromJson<SaveData>(File.ReadAllText(Application.persistentDataPath + "/info.dat"));
            }
            catch (System.ArgumentException)
            {
                return;
            }

            if (data != null)
            {
                LowestDoorsEntered = data.LowestDoorsEntered;
                LowestTime = data.LowestTime;

                // A list shorter than four leaves the later options at their defaults, and the
                // switch skips any extra entries.
                for (int i = 0; i < data.GeneralBoolData.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            {
                                Terms = data.GeneralBoolData[i];
                                break;
                            }

                        case 1:
                            {
                                SoundOption = data.GeneralBoolData[i];
                                break;
                            }

                        case 2:
                            {
                                MusicOption = data.GeneralBoolData[i];
                                break;
                            }

                        case 3:
                            {
                                TutorialShown = data.GeneralBoolData[i];
                                break;
                            }
                    }
                }
            }
        }
    }
}
