/*
 * Holds a span of notes with its start, end and offset times as integers and its speed.
 */
using UnityEngine;
using System.Collections;

public class SegmentData{

    public int startTime;
    public int endTime;
    public int offsetTime;
    public float speed;
    public ArrayList listNotes;

	public SegmentData(){}

    public SegmentData(int startTime, int endTime, int offsetTime, float speed, ArrayList listNotes) {
		this.startTime = startTime;
		this.endTime = endTime;
        this.offsetTime = offsetTime;
        this.speed = speed;
		this.listNotes = listNotes;
	}
}
