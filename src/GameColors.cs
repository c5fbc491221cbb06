/*
 * Maps a count to one of the fourteen inspector colors in boxColors, through a static instance set
 * up in Start.
 */
using UnityEngine;

public class GameColors : MonoBehaviour
{
    public static GameColors ins;
    public Color[] boxColors;

    // Use this for initialization
    void Start()
    {
        // ins stays null until this object's Start has run, so callers before then fail.
        ins = this;
    }

    public Color getBoxColor(int number)
    {
        if(number == 1)
            return boxColors[0];

        if (number == 2)
            return boxColors[1];

        if (number == 3)
            return boxColors[2];

        if (number == 4)
            return boxColors[3];

        if (number == 5)
            return boxColors[4];

        // Numbers 1 to 5 map to their own entries, 6 to 9 share index 5, and zero or negatives
        // also land here. For example, 25 falls to index 8.
        if (number < 10)
            return boxColors[5];

        if (number < 15)
            return boxColors[6];

        if (number < 20)
            return boxColors[7];

        if (number < 30)
            return boxColors[8];

        if (number < 40)
            return boxColors[9];

        if (number < 50)
            return boxColors[10];

        if (number < 70)
            return boxColors[11];

        if (number < 100)
            return boxColors[12];

        // Counts of 100 or more use the last entry, so boxColors needs at least 14 elements.
        return boxColors[13];
    }
}
