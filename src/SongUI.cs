/*
 * One song row: SetInfo fills the labels and id, OnEnable refreshes the stars from the saved count
 * for songID, and Play starts that song through mainUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class SongUI : MonoBehaviour {
    public MainUI mainUI;
    public Text indexTxt;
    public Text songNameTxt;
    public Text singerTxt;
    public GameObject[] Stars;
    public string songID;

    void OnEnable () {
        for (int i = 0; i < Stars.Length; i++) {
            // Star i is shown when i is below the count: with 2 saved stars, stars 0 and 1 show.
            Stars[i].SetActive(i < GameStatic.getHighScoreStar(songID));
        }
    }

    public void SetInfo (string index, string songName, string singer, int star, string song_id) {
        songID = song_id;
        indexTxt.text = index;
        songNameTxt.text = songName;
        singerTxt.text = singer;
        for (int i = 0; i < Stars.Length; i++) {
            Stars[i].SetActive(i < star);
        }
    }

    public void Play () {
        mainUI.loadNewGame(songID);
    }
}
