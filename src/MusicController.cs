/*
 * Feeds the level's note groups to the game in order. The constructor loads LevelData and resets
 * progress. getNextNotes walks segments by currentSegmentIndex and groups by currentNoteIndex,
 * returning each group once and marking its first note as generated. After the last segment, it
 * calls gameController.startNextRound.
 */
using System.Collections;
using System;
using UnityEngine;

public class MusicController {

    public GameController gameController;

    public LevelData levelData;

    public int currentSegmentIndex;

    public int currentNoteIndex;

    public float currentSpeed;

    public MusicController(string name,GameController gameController)
    {
        this.gameController=gameController;
        levelData=new LevelData(name);
        resetData();
    }

    /// <summary>
    /// Returns to the first group and calls reset on every MusicNoteData, main and extra, so a
    /// replay can hand out each group again.
    /// </summary>
    public void resetData() {
        this.currentSegmentIndex=0;
        this.currentNoteIndex=0;
        foreach(Hashtable s in levelData.listSegments){
            ArrayList notes=(ArrayList) s["notes"];
            foreach(ArrayList n in notes){
                foreach(Hashtable nin in n){
                    ArrayList notesInNote=(ArrayList) nin["notes"];
                    foreach(MusicNoteData note in notesInNote){
                        note.reset();
                    }
                    ArrayList extraNotesInNote=(ArrayList) nin["extra_notes"];
                    foreach(MusicNoteData exNote in extraNotesInNote){
                        exNote.reset();
                    }
                }
            }
        }
    }
/// <summary>
/// (old version) get next note by order
/// </summary>
/// <returns>returns notes </returns>
/// 
    public ArrayList getNextNotes () {
        // This older version only returns null after the last segment and doesn't call
        // startNextRound.
        if (this.currentSegmentIndex >= this.levelData.listSegments.Count) {
            Debug.Log("start next round and inscrease speed");
            return null;
        }
        Hashtable currentSegment = (Hashtable) this.levelData.listSegments[currentSegmentIndex];
        ArrayList currentNotes = (ArrayList) currentSegment["notes"];
        ArrayList note = (ArrayList) currentNotes[currentNoteIndex];
        Hashtable noteInSegment = (Hashtable) note[0];
        ArrayList notesInNote = (ArrayList) noteInSegment["notes"];
        MusicNoteData noteData = (MusicNoteData) notesInNote[0];
        if(!noteData.isGenerate){
            noteData.isGenerate=true;
            this.currentNoteIndex++;
            if (this.currentNoteIndex >= currentNotes.Count) {
                this.currentNoteIndex = 0;
                this.currentSegmentIndex++;
            }
            return note;
        }
        else{
            return null;
        }
        
    }
/// <summary>
/// start time to get next note
/// </summary>
/// <param name="currentTime">current time current note will reach board after generate it</param>
/// <returns></returns>
    public ArrayList getNextNotes(float currentTime) {
        if(this.currentSegmentIndex>=this.levelData.listSegments.Count){

            Debug.Log("start next round and inscrease speed");

            gameController.startNextRound();
            return null;
        }
        Hashtable currentSegment = (Hashtable) this.levelData.listSegments[currentSegmentIndex];
        ArrayList currentNotes = (ArrayList) currentSegment["notes"];
        // Assumes each segment has at least one group and each group has an entry with at least
        // one main note; an empty list throws here.
        ArrayList note = (ArrayList) currentNotes[currentNoteIndex];
        Hashtable noteInSegment = (Hashtable) note[0];
        ArrayList notesInNote = (ArrayList) noteInSegment["notes"];
        
        MusicNoteData noteData = (MusicNoteData) notesInNote[0];
        
        // Only the first main note of the group's first entry sets the timing: if its startTime is
        // 3.2, a call at 3.0 returns null and a call at 3.3 returns the group and advances.
        if (noteData.startTime <= currentTime && !noteData.isGenerate) {

                noteData.isGenerate=true;
                this.currentNoteIndex++;
                // Past the last group, the index wraps to 0 and moves to the next segment; once no
                // segment remains, the check at the top calls startNextRound on the next call.
                if (this.currentNoteIndex >= currentNotes.Count) {
                    this.currentNoteIndex = 0;
                    this.currentSegmentIndex++;
                }
            return note;

        }


        return null;
    }

    /// <summary>
    /// Returns the first segment whose half-open range start_time &lt;= t &lt; end_time holds, or
    /// null; for example, at t 10 with ranges 0–10 and 10–20, it picks the second.
    /// </summary>
    private Hashtable _getCurrentSegmentByTime (float currentTime) {
        foreach (Hashtable hashtable in this.levelData.listSegments) {
            int startTime = (int) hashtable["start_time"];
            int endTime = (int) hashtable["end_time"];
            if (startTime <= currentTime && currentTime < endTime) {
                return hashtable;

            }

        }
        return null;

    }

}
