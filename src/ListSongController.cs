/*
 * Builds the song list screen and rebuilds the SongData list from level files. UpdateNewSongData
 * clears the given SongData and loads a LevelData for each id in listSongIds, adding one Song per
 * id with the name and singer from its JSON. Start then creates one SongUI row per Song, numbered
 * from 1, with the saved star count for its id.
 */
using UnityEngine;

public class ListSongController : MonoBehaviour
{
    /// <summary>
    /// Each entry is a resource name under Level/ that LevelData loads, and also the id used to
    /// look up saved stars; array order sets the order and numbering of the rows after
    /// UpdateNewSongData.
    /// </summary>
    public static string[] listSongIds=new string[]{
      "niall-horan_this-town",
    "niall-horan_slow-hands",
    "niall-horan_too-much-to-ask",
    "niall-horan_on-the-loose",
    "bts_dna",
    "bts_mic-drop",
    "one-direction_what-makes-you-beautiful",
    "one-direction_one-thing",
    "one-direction_forever-young",
    "one-direction_they-dont-know-about-us",
    "one-direction_little-things",
    "one-direction_i-want",
    "one-direction_more-than-this",
    "one-direction_live-while-were-young",
    "one-direction_moments",
    "one-direction_kiss-you",
    "one-direction_best-song-ever",
    "one-direction_gotta-be-you",
    "one-direction_story-of-my-life",
    "one-direction_one-way-or-another",
    "one-direction_you-and-i",
    "one-direction_over-again",
    "one-direction_up-all-night",
    "one-direction_na-na-na",
    "one-direction_steal-my-girl",
    "one-direction_night-changes",
    "one-direction_drag-me-down",
    "one-direction_18",
    "one-direction_fireproof",
    "one-direction_midnight-memories",
    "one-direction_perfect",
    "one-direction_if-i-could-fly",
    "one-direction_history",
    "one-direction_love-you-goodbye",
    "one-direction_infinity",
    "one-direction_end-of-the-day",
    "one-direction_i-want-to-write-you-a-song",
    "justin-bieber_all-around-the-world",
    "justin-bieber_all-that-matters",
    "justin-bieber_as-long-as-you-love-me",
    "justin-bieber_baby",
    "justin-bieber_beauty-and-a-beat",
    "justin-bieber_boyfriend",
    "justin-bieber_company",
    "justin-bieber_die-in-your-arms",
    "justin-bieber_fa-la-la",
    "justin-bieber_friends",
    "justin-bieber_heartbreaker",
    "justin-bieber_ill-show-you",
    "justin-bieber_love-me-like-you-do",
    "justin-bieber_love-yourself",
    "justin-bieber_mistletoe",
    "justin-bieber_never-say-never",
    "justin-bieber_nothing-like-us",
    "justin-bieber_pray",
    "justin-bieber_purpose",
    "justin-bieber_she-dont-like-the-lights",
    "justin-bieber_sorry",
    "justin-bieber_that-should-be-me",
    "justin-bieber_the-christmas-song",
    "justin-bieber_the-feeling",
    "justin-bieber_what-do-you-mean",
    "the-greatest-showman_never-enough",
    "the-greatest-showman_a-million-dreams",
    "the-greatest-showman_from-now-on",
    "the-greatest-showman_rewrite-the-stars",
    "the-greatest-showman_the-greatest-show",
     "the-greatest-showman_this-is-me",
     "the-greatest-showman_tightrope",
      "taylor-swift_you-belong-with-me",
    "taylor-swift_22",
    "taylor-swift_all-too-well",
    "taylor-swift_back-to-december",
    "taylor-swift_bad-blood",
    "taylor-swift_begin-again",
    "taylor-swift_blank-space",
    "taylor-swift_call-it-what-you-want",
    "taylor-swift_enchanted",
    "taylor-swift_everything-has-changed",
    "taylor-swift_eyes-open",
    "taylor-swift_fearless",
    "taylor-swift_getaway-car",
    "taylor-swift_gorgeous",
    "taylor-swift_i-knew-you-were-trouble",
    "taylor-swift_last-christmas",
    "taylor-swift_look-what-you-made-me-do",
    "taylor-swift_love-story",
    "taylor-swift_mean",
    "taylor-swift_mine",
    "taylor-swift_new-years-day",
    "taylor-swift_ours",
    "taylor-swift_out-of-the-woods",
    "taylor-swift_ready-for-it",
    "taylor-swift_red",
    "taylor-swift_sad-beautiful-tragic",
    "taylor-swift_safe-sound",
    "taylor-swift_shake-it-off",
    "taylor-swift_sparks-fly",
    "taylor-swift_speak-now",
    "taylor-swift_state-of-grace",
    "taylor-swift_style",
    "taylor-swift_sweeter-than-fiction",
    "taylor-swift_teardrops-on-my-guitar",
    "taylor-swift_the-story-of-us",
    "taylor-swift_the-way-i-loved-you",
    "taylor-swift_we-are-never-ever-getting-back-together",
    "taylor-swift_white-horse",
    "taylor-swift_wildest-dreams",
    "zayn_i-dont-wanna-live-forever",
    "ed-sheeran_perfect",
    "ed-sheeran_shape-of-you",
    "ed-sheeran_thinking-out-loud",
    "ed-sheeran_photograph",
    "ed-sheeran_afire-love",
    "ed-sheeran_all-of-the-stars",
    "ed-sheeran_bloodstream",
    "ed-sheeran_castle-on-the-hill",
    "ed-sheeran_dont",
    "ed-sheeran_galway-girl",
    "ed-sheeran_give-me-love",
    "ed-sheeran_hands-of-gold",
    "ed-sheeran_happier",
    "ed-sheeran_how-would-you-feel",
    "ed-sheeran_i-see-fire",
    "ed-sheeran_kiss-me",
    "ed-sheeran_lego-house",
    "ed-sheeran_one",
    "ed-sheeran_save-myself",
    "ed-sheeran_sing",
    "ed-sheeran_small-bump",
    "ed-sheeran_supermarket-flowers",
    "ed-sheeran_the-a-team",
    "ed-sheeran_the-simpsons-cameo",
    "ed-sheeran_touch-and-go",
    "drake_gods-plan",
    "drake_fake-love",
    "drake_hold-on-were-going-home",
    "drake_hotline-bling",
    "drake_one-dance",
    "drake_passionfruit",
    "drake_signs",
    "drake_take-care",
    "despacito",
      "ed-sheeran_perfect",
     "ed-sheeran_thinking-out-loud",
     "ed-sheeran_shape-of-you",
     "wolfgang-amadeus-mozart_twinkle-twinkle-little-star",
     "johann-pachelbel_pachelbels-canon",
     "ludwig-van-beethoven_fur-elise",
     "ludwig-van-beethoven_moonlight-sonata-3rd-movement",
     "ludwig-van-beethoven_moonlight-sonata",
     "ludwig-van-beethoven_ode-to-joy",
     "ludwig-van-beethoven_symphony-no-5",
     "wolfgang-amadeus-mozart_eine-kleine-nachtmusik",
     "wolfgang-amadeus-mozart_sonata-no16-k545-1st-movement",
     "wolfgang-amadeus-mozart_sonata-no16-k545-2nd-movement",
     "wolfgang-amadeus-mozart_turkish-march"  
    };


     /// <summary>
     /// Template cloned once per song; each clone needs a SongUI component.
     /// </summary>
     public GameObject songPrefab;
    
      /// <summary>
      /// Rows are parented under this transform in list order.
      /// </summary>
      public GameObject songContainer;
      /// <summary>
      /// Optional inspector reference; when it is left empty, Start uses GameStatic.ins.songData.
      /// </summary>
      public SongData songData;
   
     

    // Use this for initialization
    void Start()
    {
        if(songData==null){
             songData=GameStatic.ins.songData;
        }

        // Rows are built only in Start, so songs added to songData afterwards get no row from this
        // component.
        for (int i = 0; i < songData.listSong.Count; i++)
        {

             Song song=songData.listSong[i];
           // The star count is read from saved data here and passed to SetInfo; SongUI also reads
           // it again in its OnEnable.
           int highScoreStar=GameStatic.getHighScoreStar(song.id);

            // Instantiate with a parent places the clone under songContainer at creation.
            GameObject songInst = Instantiate(songPrefab, songContainer.transform);
            // The index is 1-based, so the first song shows "1".
            songInst.GetComponent<SongUI>().SetInfo((i + 1).ToString(), song.songName, song.singer, highScoreStar, song.id);
             // Activating after SetInfo matters when the template is inactive: SongUI.OnEnable
             // then runs with songID already set and reads that song's stars.
             songInst.SetActive(true);
        }
    }
/// <summary>
/// this method should be called after update asset (UpdateController.cs)
/// cause it will refresh new list songs
/// </summary>
/// <param name="songData"></param>
    public static void UpdateNewSongData(ref SongData songData){
        // ClearData swaps in a new empty list, so the asset's previous songs are dropped before
        // reloading.
        songData.ClearData();

        // One Song is added per array entry, in array order, so afterwards the list holds
        // listSongIds.Length songs.
        for (int i = 0; i < ListSongController.listSongIds.Length; i++)
        {
            Debug.Log("Load song "+ListSongController.listSongIds[i]);
            // Each id costs a resource load and a full JSON parse just to read the name and
            // singer; if the load fails, the Song is still added with a null name and singer.
            LevelData levelData=new LevelData(ListSongController.listSongIds[i]);
            songData.AddSong(levelData.songName,levelData.singer,ListSongController.listSongIds[i]);
        }
    }


}
