/*
 * Places each door of a floor on a randomly drawn door marker, drawing again when a marker's x and
 * y match a door already placed earlier in the list. When a floor is shown while a game runs, the
 * cheat marker moves to that floor's first door.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorScript : MonoBehaviour
{
    public List<Transform> Doors;

    private void OnEnable()
    {
        if (GameScript.GameStarted)
        {
            GameScript.MainGame.FloorManager.CheatMarker.position = Doors[0].position;
        }
    }

    /// <summary>
    /// Initialize the doors in a random order
    /// </summary>
    public void InitFloor()
    {
        for (int i = 0; i < Doors.Count; i++)
        {
            // Each door is compared only with doors of lower index, which have already been moved
            // in this pass.
            Transform marker = CheckIfMarkerIsUsed(i);

            Doors[i].position = marker.position;
            Doors[i].rotation = marker.rotation;
        }
    }

    /// <summary>
    /// Function to handle whether a marker is used or not
    /// </summary>
    private Transform CheckIfMarkerIsUsed(int initIndex)
    {
        Transform newMarker = GameScript.MainGame.FloorManager.GetRandomDoorMarker();

        for (int i = 0; i < initIndex; i++)
        {
            if (Doors[i].position.x == newMarker.position.x && Doors[i].position.y == newMarker.position.y)
            {
                newMarker = CheckIfMarkerIsUsed(initIndex);
            }
        }

        return newMarker;
    }
}
