/*
 * Parses a song's level JSON from Resources under Level/<name> into header fields and a nested
 * list of segments, note groups and MusicNoteData. Each segment becomes a Hashtable whose notes
 * entry is a list of groups; each group is a list of Hashtables holding group fields plus main and
 * extra notes. Any failure is caught and logged, so callers get an object holding whatever was
 * parsed before the error.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using SimpleJSON;

public class LevelData {
    public int maxLength;
    public int offsetSpeed;
    public int minLength;
    public int numNote;
    public string songName;
    public string singer;
    public string songID;
    public ArrayList listSegments = new ArrayList ();
    /// <summary>
    /// Leaves every field at its default and listSegments empty.
    /// </summary>
    public LevelData () { }
    public LevelData (string name) {
        string temp=string.Empty;

        try {
            // If the resource is missing, the as cast yields null and reading .text throws; the
            // catch then leaves songName, singer and songID null.
            temp = (Resources.Load ("Level/" + name) as TextAsset).text;
            var json = JSON.Parse (temp);
            minLength = json ["min_length"].AsInt;
           
           maxLength = json ["max_length"].AsInt;
            // songID is the resource name, not a value from the JSON.
            songID = name;
            songName = json ["songName"];
            singer = json ["singer"];
            numNote = json ["num_note"].AsInt;
            offsetSpeed = json ["speed_offset"].AsInt;
            Debug.Log ("numNote :: " + numNote);
            // Clearing first means only this file's segments are listed; a failure partway through
            // the loop leaves the segments added before it.
            listSegments.Clear ();
            var arraySegments = json ["track_1"].AsArray;
            for (int i = 0; i < arraySegments.Count; i++)

            {
                var item = arraySegments [i].AsObject;
                Hashtable segment = new Hashtable ();
                // Segment times and offset are stored as ints and speed as a float;
                // MusicController casts start_time and end_time back with (int).
                segment.Add ("start_time", item ["start_time"].AsInt);
                segment.Add ("end_time", item ["end_time"].AsInt);

                segment.Add ("speed", item ["speed"].AsFloat);
                segment.Add ("offset_time", item ["offset_time"].AsInt);
                segment.Add ("segment_name", item ["segment_name"]);
                ArrayList notes = new ArrayList ();
                var arrayNotes = item ["notes"].AsArray;
                foreach (JSONArray itemNote in arrayNotes) {
                    ArrayList note = new ArrayList ();

                    foreach (JSONClass n in itemNote) {
                        ArrayList notesInNote = new ArrayList ();

                        foreach (JSONClass nin in n["notes"].AsArray) {
                            int note_id_nin = nin["note_id"].AsInt;
                            float start_time_nin = nin["start_time"].AsFloat;
                            int vol_nin = nin["vol"].AsInt;
                            float length_nin = nin["length"].AsFloat;
                            float subSizeY_nin = nin["sub_size_y"].AsFloat;
                            // Main notes get an offset time of 0; only extra notes carry an
                            // offset_time from the JSON.
                            MusicNoteData noteInNote = new MusicNoteData(note_id_nin,vol_nin, start_time_nin, length_nin, 0, subSizeY_nin);
                            notesInNote.Add(noteInNote);
                        }


                        ArrayList extraNotesInNote = new ArrayList();
                        foreach (JSONClass en in n["extra_notes"].AsArray)
                        {
                            int note_id_nin=en["note_id"].AsInt;
                            float start_time_nin=en["start_time"].AsFloat;
                           int vol_nin = en["vol"].AsInt;
                           float length_nin=en["length"].AsFloat;

                           int offset_time_nin=en["offset_time"].AsInt;
                           float subsize_nin=en["sub_size_y"].AsFloat;
                            MusicNoteData extraNoteInNote=new MusicNoteData(note_id_nin, vol_nin, start_time_nin, length_nin,offset_time_nin, subsize_nin);
                            extraNotesInNote.Add(extraNoteInNote);
                        }
                        Hashtable noteInSegment = new Hashtable();
                        noteInSegment.Add("num",n["num"].AsInt);
                        noteInSegment.Add("length",n["length"].AsFloat);
                        noteInSegment.Add("size_y",n["size_y"].AsFloat);
                        // Each group copies its segment's speed, so the group can be read without
                        // looking up its segment.
                        noteInSegment.Add("speed",item["speed"].AsFloat);
                        noteInSegment.Add("notes",notesInNote);
                        noteInSegment.Add("extra_notes",extraNotesInNote);
                        note.Add(noteInSegment);

                    }
                    notes.Add (note);
                }
                segment.Add ("notes", notes);
                listSegments.Add (segment);
            }

        } catch (System.Exception e) {
            Debug.LogError (e.ToString ());
        }

    }

    public void ResetData (int trackID) {

    }

}
