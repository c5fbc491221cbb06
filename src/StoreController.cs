/*
 * Builds the ball store: seven BallInfo items from the prefab, each set to locked or unselected by
 * its saved unlock state, then the saved selection is marked as selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreController : MonoBehaviour {
	public Sprite[] ballsSprite;
	public Color[] ballsColor;
	public int[] ballsPrice;

	public GameObject ballContainer;
	public GameObject ballStorePrefab;

	public Text diamondText;

	public GridLayoutGroup gridLayout;

	private int numBall=7;
	// Use this for initialization
	void Start () {
		loadBallInfo();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void loadBallInfo(){
		for(int i=0;i<numBall;i++){
			GameObject g=Instantiate(ballStorePrefab);
			// The name lets GameObject.Find below locate the saved selection, so the saved index
			// must be between 0 and 6.
			g.name="BallSelected"+i;
            BallInfo b=g.GetComponent<BallInfo>();
            // A ball already bought starts UNSELECTED, the others LOCKED; the saved selection is set afterwards.
            b.setInfo(i,i<numBall?ballsPrice[i]:ballsPrice[ballsPrice.Length-1],ballsSprite[i%10],GameStatic.isUnlockBall(i)?BallInfo.BALL_STATUS.UNSELECTED:BallInfo.BALL_STATUS.LOCKED);
			g.transform.SetParent(ballContainer.transform);
		}
		// GameObject.Find searches active objects across the whole scene, so ballContainer must be
		// active and no other object may share this name.
		GameObject ballSelected=GameObject.Find("BallSelected"+GameStatic.getBallSelected());
		 BallInfo ball=ballSelected.GetComponent<BallInfo>();
         ball.updateState(BallInfo.BALL_STATUS.SELECTED);
	}

	public void showSelectedBallMenu(){
        this.gameObject.SetActive(true);
        updateDiamondNum(GameStatic.getNumDiamond());
    }

    public void hideSelectedBallMenu(){
        this.gameObject.SetActive(false);
    }

    public void updateDiamondNum(int num){
        diamondText.text=num+"";
    }
}
