/*
 * Holds one note event: its timing, volume, length and its height sizeY inside a box. It also
 * tracks the isPlayed and isGenerate flags that the game logic sets as the note is used.
 */
using UnityEngine;

public class MusicNoteData
{
    public float startTime;
    public int id;
    public int vol;
    public float noteLength;
    public int offsetTime;
    /// <summary>
    /// Measured from the box bottom in the same units as the container's travel. BoxBase plays the
    /// note once that travel reaches this value, and it treats 0 as a first note.
    /// </summary>
    public float sizeY;

    public bool isGenerate;
    public bool isPlayed;

    public MusicNoteData() { }

    /// <summary>
    /// offsetTime and sizeY keep their default of 0 here.
    /// </summary>
    public MusicNoteData(int id, int vol, float time_start, float length)
    {
        this.id = id;
        this.vol = vol;
        this.startTime = time_start;
        this.noteLength = length;
        this.isPlayed = false;
        this.isGenerate = false;
    }

    public MusicNoteData(int id, int vol, float time_start, float length, int offset_time)
    {
        this.id = id;
        this.vol = vol;
        this.startTime = time_start;
        this.noteLength = length;
        this.offsetTime = offset_time;
        this.isPlayed = false;
        this.isGenerate = false;
    }

    public MusicNoteData(int id, int vol, float time_start, float length, int offset_time, float size_y)
    {
        this.id = id;
        this.vol = vol;
        this.startTime = time_start;
        this.noteLength = length;
        this.offsetTime = offset_time;
        this.sizeY = size_y;
        this.isPlayed = false;
        this.isGenerate = false;
    }

    /// <summary>
    /// Clears both flags so the same note can be generated and played again.
    /// </summary>
    public void reset()
    {
        isPlayed = false;
        isGenerate = false;
    }

    public void log()
    {
        Debug.Log("note :: " + id + " - startTime :: " + startTime + " - noteLength :: " + noteLength + " - vol :: " + vol + " - sizeY :: " + sizeY);
    }
}
