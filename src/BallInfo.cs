/*
 * Shows one ball choice in the store and handles buying and selecting it. setInfo fills the card
 * from the store's data, and updateState later switches only the label and price visibility.
 * selectBall spends diamonds to unlock a locked ball, then moves the "Selected" mark from the
 * previously saved ball to this one. The cards are found by the object name "BallSelected" plus
 * the ball id, so each card's name must carry its id.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallInfo : MonoBehaviour {
	public enum BALL_STATUS{
		LOCKED,
        UNSELECTED,
		SELECTED
	}

	public Text selectedText;
    public Text priceText;
	public Image img;
	public GameObject priceObj;
    public int price;
	public int id;
	
	// Use this for initialization
    void Start()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Picks the tint by id modulo 10, so ids 3, 13 and 23 share ballsColor[3]. A locked ball with
    /// price 0 falls to the else branch and shows as unselected, with no label and no price.
    /// </summary>
    public void setInfo(int id, int price, Sprite sprite, BALL_STATUS status)
    {
		this.id = id;
        this.price = price;
        img.sprite = sprite;
		img.color =  GameStatic.ins.storeController.ballsColor[id % 10];
		if(status == BALL_STATUS.LOCKED && this.price != 0){
			priceText.text = this.price + "";
            selectedText.text = "Locked";
			priceObj.SetActive(true);
		}else{
			if(status == BALL_STATUS.SELECTED){
				selectedText.text = "Selected";
				priceObj.SetActive(false);
			}else{
				selectedText.text = "";
				priceObj.SetActive(false);
			}
		}
    }

	/// <summary>
	/// Unlike setInfo, LOCKED here does not write priceText, so the price shown is whatever setInfo
	/// last wrote.
	/// </summary>
	public void updateState(BALL_STATUS status){
		if(status == BALL_STATUS.LOCKED){
			selectedText.text = "Locked";
			priceObj.SetActive(true);
		}else{
			if(status == BALL_STATUS.SELECTED){
				selectedText.text = "Selected";
				priceObj.SetActive(false);
			}else{
				selectedText.text = "";
				priceObj.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Does nothing when this ball is already the saved choice.
    /// </summary>
    public void selectBall() {
        int ballSelected = GameStatic.getBallSelected();

		GameSounds.ins.playButtonClick ();

        if (ballSelected != id)
        {
			//find the ball to select.
			GameObject go = GameObject.Find("BallSelected" + id);
			BallInfo newInfo = go.GetComponent<BallInfo>();

            //check if not unlock ball yet.
            if (!GameStatic.isUnlockBall(id))
            {
                // The price comes from the card found by name, which is not necessarily this
                // component.
                if (GameStatic.getNumDiamond() >= newInfo.price)
                {
                    GameStatic.addDiamond(-newInfo.price);
                    GameStatic.unLockBall(id);

					//update number diamond text
					GameStatic.ins.storeController.updateDiamondNum(GameStatic.getNumDiamond());
                }
                else
                {
                    // Returning here leaves the old selection and the diamond count untouched.
                    Debug.Log("Not enough diamond!");
                    return;
                }
            }
            
			//update old status ball.
			GameObject backGO = GameObject.Find("BallSelected" + GameStatic.getBallSelected());
			// The old card is looked up before saveBallSelected runs, so getBallSelected still
			// returns the previous id.
			BallInfo backinfo = backGO.GetComponent<BallInfo>();
			backinfo.updateState(BALL_STATUS.UNSELECTED);

			//save ball selected now.
			GameStatic.saveBallSelected(id);

            //update new status ball
			newInfo.updateState(BALL_STATUS.SELECTED);
        }
    }
}
