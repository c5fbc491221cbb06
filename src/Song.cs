using UnityEngine;

/// <summary>
/// Serializable so Unity stores each row inside the SongData asset.
/// </summary>
[System.Serializable]
public class Song {
    public string songName;
    public string singer;
    public string id;
}
