/*
 * Drives the end-of-song UI: a revival dialog with a draining timer bar, and a result screen with
 * score, best score and up to three stars. showRevivalDialog stores the run's values, fills the
 * bar and starts the countdown, and Update then drains the bar each frame. The countdown's
 * callback hides the dialog and calls the parameterless showGameResult, which shows the stored
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameResult : MonoBehaviour {
    public GameObject resultScreen;
    public Text songNameText;
    public Text currentScoreText;
    public Text highScoreText;

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public GameObject revivalDialog;

    public Image timeImage;

    public GameObject dialogStar1;
    public GameObject dialogStar2;
    public GameObject dialogStar3;


    public Text dialogCurrentScoreText;
    public Text dialogHighScoreText;

    public TimeCountDown timeRemainCountDown;

    private string songName;
    private int currentScore;
    private int highScore;
    private int numStar;


    /// <summary>
    /// Seconds left on the revival timer; any value above zero makes Update drain it, and
    /// hideRevivalDialog sets it to zero to stop the bar.
    /// </summary>
    private float timeRemain;

    public int totalTimeRemain = 20;


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (timeRemain > 0)
        {
            timeRemain = timeRemain - Time.deltaTime;
            // The bar shows the fraction left: with totalTimeRemain 20 and 5 seconds gone,
            // timeRemain is 15 and fillAmount is 0.75.
            timeImage.fillAmount = timeRemain / totalTimeRemain;
        }
	}

    public void showRevivalDialog(string songName, int currentScore, int highScore, int numStar){

        // Kept for the parameterless showGameResult, which shows these values after the dialog
        // closes.
        this.songName = songName;
        this.currentScore = currentScore;
        this.highScore = highScore;
        this.numStar = numStar;

        revivalDialog.SetActive(true);

        timeRemain = totalTimeRemain;
        timeImage.fillAmount = 1;

        dialogCurrentScoreText.text = "Score: " + currentScore;
        dialogHighScoreText.text = "Best: " + highScore;

        dialogStar1.SetActive(numStar >= 1);
        dialogStar2.SetActive(numStar >= 2);
        dialogStar3.SetActive(numStar >= 3);

        // Passing the same totalTimeRemain keeps the countdown and the bar the same length; the
        // callback hides the dialog and opens the result from the stored fields.
        timeRemainCountDown.StartRun(totalTimeRemain, (done) => {
            hideRevivalDialog();
            showGameResult();
        }, null);
 

    }

    public void hideRevivalDialog()
    {
        timeRemain = 0;
        revivalDialog.SetActive(false);
    }
    public void showGameResult()
    {
        songNameText.text = songName;
        currentScoreText.text = currentScore + "";
        highScoreText.text = "Best " + highScore;

        star1.SetActive(numStar >= 1);
        star2.SetActive(numStar >= 2);
        star3.SetActive(numStar >= 3);

        resultScreen.SetActive(true);
    }

    /// <summary>
    /// Shows the given values directly without storing them, so a later call to the parameterless
    /// overload still shows what showRevivalDialog stored.
    /// </summary>
    public void showGameResult(string songName, int currentScore, int highScore, int numStar)
    {

        songNameText.text = songName;
        currentScoreText.text = currentScore + "";
        highScoreText.text = "Best " + highScore;

        star1.SetActive(numStar >= 1);
        star2.SetActive(numStar >= 2);
        star3.SetActive(numStar >= 3);

        resultScreen.SetActive(true);
    }

    public void hideGameResult()
    {
        resultScreen.SetActive(false);
    }

    /// <summary>
    /// activeInHierarchy is false whenever a parent is inactive, even if the dialog itself is set
    /// active.
    /// </summary>
    public bool isShowRevivalDialog()
    {
        return revivalDialog.activeInHierarchy;

    }

    public bool isShowGameResult()
    {
        return resultScreen.activeInHierarchy;
    }
}
