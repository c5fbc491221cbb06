/*
 * Asset holding the song list; ClearData replaces it with a new empty list, and AddSong appends
 * one Song per call.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "Update", menuName = "Data/SongList", order = 1)]
public class SongData : ScriptableObject {
    public List<Song> listSong;

   public SongData()
   {
   }

   public void ClearData()
   {
       listSong=new List<Song>();
   }

   public void AddSong(string name, string singer, string id)
   {
       Song s=new Song();
        s.songName=name;
        s.singer=singer;
        s.id=id;
        listSong.Add(s);
   }
}
