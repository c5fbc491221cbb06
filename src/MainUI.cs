/*
 * Connects the menu and in-game UI to GameStatic, GameController, GameSounds and GameResult.
 * loadNewGame and loadOldGame hide the menu, switch the music and hand control to the game
 * controller. showGameOver saves the run and chooses between the revival dialog and the result
 * screen. showMainMenu returns to the menu by setting the game state to PREPARING. The remaining
 * methods refresh labels and persisted settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MonoBehaviour
{
	#region References
	//Animator

	public NumberRunning scoreResultNum;
    public NumberRunning highScoreResultNum;

	public Animator scoreAnim;
	public Animator highScoreAnim;
	public Animator numberBallAnim;
    public Animator numberDiamondAnim;

	//Main Menu UI
	public GameObject mainMenu;
	public GameObject btnPause;
    public GameObject bottomInfo;

	public Text scoreText;
	public Text highScoreText;
	public Text numberBallText;
	public Text numberDiamondText;
    public Text musicSettingText;
    public Text soundSettingText;


    public Text nameSongBottom;
    public Text highScoreBottom;

    public GameResult gameResult;

    //Song
    public SongUI mainSongUI;
	#endregion


	// Use this for initialization
	void Start()
    {
         // Orthographic size is half the visible height, so dividing by aspect fixes the visible
         // width at 6.25 units: at aspect 0.5625 the size is about 5.56 and the height about 11.1.
         Camera.main.orthographicSize = 3.125f / Camera.main.aspect;


         mainSongUI.songNameTxt.text=GameConfig.MAIN_GAME_NAME;
         mainSongUI.songID=GameConfig.MAIN_GAME_ID;

    }

	#region Update UI
	// Update is called once per frame
	void Update()
    {

	}

	public void updateScore(int score, bool hasAnim = true)
	{
        scoreText.text = score+"";
    }
	public void updateHighScore(int number, bool hasAnim = true)
	{
		highScoreText.text = number + "";
	}

    //UpdateNumber Ball in number section

    public void updateNumberBall(int numberBall, bool hasAnim = false)
    {
        numberBallText.text = "x" + numberBall;
        if (hasAnim)
        {
            numberBallAnim.Play("ScoreAnimation");
        }
    }

    //UpdateNumber Diamond in number section

    public void updateNumberDiamond(int numberDiamond, bool hasAnim = false)
    {
        numberDiamondText.text = "x" + numberDiamond;
        if (hasAnim)
        {
            numberDiamondAnim.Play("ScoreAnimation");
        }
    }
	#endregion

	#region Update Game Status
	//Game Over/ Finish
	public void showGameOver(string song,int score,int star, string songId)
    {
        // Scores are saved before getHighScore is read, so the best score shown includes this run
        // whenever saveHighScore stored it.
        GameStatic.saveHighScore(songId, score);
        GameStatic.saveHighScoreStar(songId, star);

         // A revival is offered while numberRevival is below GameConfig.NUMBER_REVIVAL_TIME;
         // loadNewGame resets the count to 0 for each new song.
         if (GameStatic.ins.numberRevival < GameConfig.NUMBER_REVIVAL_TIME)
         {
            
             gameResult.showRevivalDialog(song, score, GameStatic.getHighScore(songId), star);
        }
         else
         {
             gameResult.showGameResult(song, score, GameStatic.getHighScore(songId), star);
         }

    }

    public void updateBottomInfo(string songName,string songID)
    {
        nameSongBottom.text = "Song: " + songName;
        highScoreBottom.text = "HighScore: " + GameStatic.getHighScore(songID);
        
    }

    //Show Main Menu
    public void showMainMenu()
    {
		GameSounds.ins.playMenuMusic();
        mainMenu.SetActive(true);
        GameStatic.ins.gameController.gameState = GameController.GAME_STATE.PREPARING;
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.MAIN_MENU_SCREEN;
    }

	//Hide Main Menu
	public void hideMainMenu()
	{
		mainMenu.SetActive(false);
	}
	//Open New Game with selected level
	public void loadNewGame(string songID)
	{
		GameSounds.ins.playGameMusic();
		// Resetting the revival count here gives each new song a fresh set of revivals.
		GameStatic.ins.numberRevival = 0;
        hideMainMenu();

        updateScore(0, false);
        gameResult.hideGameResult();
        // initGame must run before updateBottomInfo below, which reads the level data through
        // gameController.musicController.
        GameStatic.ins.gameController.initGame(songID);
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.GAME_SCREEN;
        GameStatic.ins.isFirstTime = false;
        
        updateBottomInfo(GameStatic.ins.gameController.musicController.levelData.songName, GameStatic.ins.gameController.musicController.levelData.songID);
        bottomInfo.SetActive(true);

    }

	public void loadOldGame()
	{
		GameSounds.ins.playGameMusic();
		hideMainMenu();

        // Unlike loadNewGame, this leaves the revival count, score label and result screen as they
        // are.
        GameStatic.ins.gameController.loadOldGame();
        GameStatic.ins.currentScreen = GameStatic.GAME_SCREEN.GAME_SCREEN;
        GameStatic.ins.isFirstTime = false;

    }

	public static void openStore()
	{
		Application.OpenURL(GameConfig.GAME_URL);
	}

	public void quitGame()
	{
		Application.Quit();
	}


    public void showTutorial()
    {
        GameStatic.setTutorial(1);
        GameStatic.ins.tutorial.show();
    }

    public void showLeaderBoard()
    {
        // When not connected, this only starts a connection attempt; the leaderboard opens on a
        // later call once the connection is up.
        if( GameStatic.IsConnectedGooglePlayService)
        {
            Debug.Log("Show LeaderBoard");
            Social.ShowLeaderboardUI();
        }else
        {
            Debug.Log("Unable connect to google play service, will connect again");
            GameStatic.ConnectToGooglePlayService();
        }

        
    }
    public void toggleMusicSetting()
    {
        // The new value is the inverse of the saved setting, not of the label, and the label is
        // refreshed only by these toggles.
        bool isEnable = !GameStatic.isMusicEnable();
        GameStatic.saveMusicSetting(isEnable);
        musicSettingText.text = (isEnable) ? "Music: On" : "Music: Off";
        GameSounds.ins.setMusic(isEnable);
        

    }
    public void toggleSoundSetting()
    {
        bool isEnable = !GameStatic.isSoundEnable();
        GameStatic.saveSoundSetting(isEnable);
        soundSettingText.text = (isEnable) ? "Sound: On" : "Sound: Off";
        GameSounds.ins.setSound(isEnable);
    }

    public void increaseSpeed()
    {
        // Doubles Time.deltaTime for everything scaled by Time.timeScale, including the revival
        // timer bar; nothing in this class sets it back to 1.
        Time.timeScale = 2f;
    }
	#endregion

}
