/*
 * Runs one falling note box, covering one tap note or a long box of several notes, from pooled
 * spawn to its return to the pool. GameController calls setInfo once, then initBox and setScaleBox
 * for each use. Touches come in through touchedBox, longTouchedBox and touchEnd, and triggers
 * against the Bottom1 and Top objects handle passing, game over and counting. Update turns the
 * distance the shared box container has moved since the touch into note heights. It then plays
 * each note of listNotes or listNotesExtra once, when that height is reached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class BoxBase : MonoBehaviour {

	public int boxID;
	public int num;
	public ArrayList listNotes;
    public ArrayList listNotesExtra;

    public GUIText text;
	public bool isTouched = false;
	public float speed;
	public int lengthNote;
	public bool canTouchLong = false;

    public GameObject backObj;
    public GameObject lineObj;
	public GameObject overlayObj;
	public GameObject dotObjBase;////use to clone and instantiate to overlayObj.
	public GameObject selectedObj;
    public GameObject selectedCircleObj;
    public Transform dotStartTransform;
    public BoxCollider2D boxCollider;

	private GameController gameController;
	private PoolGameObject pool;
	private ArrayList listDot;
	/// <summary>
	/// Set by startMoving but not read in the code shown.
	/// </summary>
	private bool canCheckSpeed = false;

	//size
	private float sizeY = 0f;/////this size by number boxs.
	//long touched
    public Animator anim;
	/// <summary>
	/// Height inside the box where the touch began, subtracted from the moved distance so main
	/// notes are measured from the touch point.
	/// </summary>
	private float startTouchSizeY = 0f;/////this size when be touched for long.
	/// <summary>
	/// Container y at the moment of touch, the reference for how far the box has travelled since.
	/// </summary>
	private float boxContainerPos = 0f;
	/// <summary>
	/// Largest height reached while held, the input to calculateScore.
	/// </summary>
	private float maxSizeTouchY = 0f;
    /// <summary>
    /// Guards touchEnd so a box adds to the score only once per use.
    /// </summary>
    private bool isCalculateScore = false;
    private bool isPlaying;

	// Use this for initialization
	void Start () {
        anim = gameObject.GetComponent<Animator>();
    }

	// Update is called once per frame
    void Update()
    {
        // Set only on the auto-play path in OnTriggerEnter2D. For example, with the container at
        // 10 when touched, now at 8, and startTouchSizeY 0, main notes with sizeY up to 2 are
        // played.
        if (isPlaying)
        {
            ArrayList listNotes = getListNotes(boxContainerPos - gameController.boxsContainer.transform.position.y);
            if (listNotes.Count > 0)
                gameController.playListSound(listNotes, false);
        }

        if(isTouched) {
			
			// Extra-track notes use the same distance, the container's move since the touch, so they
			// play with the main notes of the same height.
			ArrayList listNotes = getListNotesTrack2(
                boxContainerPos 
                - gameController.boxsContainer.transform.position.y
                );
			if(listNotes.Count > 0)
                gameController.playListSound(listNotes, true);
        }
    }

    void OnTriggerEnter2D(Collider2D coll) {
		// Reaching Bottom1 counts as a tap at size 0, released at once, in auto play. Otherwise an
		// untouched box here leads to game over.
		if (coll.gameObject.name.Equals ("Bottom1")) {
			if(GameConfig.AUTO_PLAY){
				// Passes the current container y, so the moved distance starts from zero at this
				// point.
				touchedBox(0, gameController.boxsContainer.transform.position.y);
                isPlaying = true;
                touchEnd();
            }else{
				checkGameOver();
			}
		} else if (coll.gameObject.name.Equals ("Top")) 
		{
            gameController.countBoxInScreen();
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		if (coll.gameObject.name.Equals ("Bottom1")) {
			// Leaving Bottom1 ends the box's run, whether or not it was touched.
			endMoving();
		} 
	}

	public void setInfo(GameController gameController, PoolGameObject pool)
	{
		this.gameController = gameController;
		this.pool = pool;
	}

	//set info 
    public void initBox(int id, int numNote, float speed, float length, ArrayList listNotes, ArrayList listNotesExtra, Vector3 defaultPos)
    {
		// Cleared right away so a reused box can't count as touched, while the rest of the touch
		// state is reset one fixed step later in startMoving.
		isTouched = false;
		boxID = id;
        num = numNote;
        this.speed = speed;
		this.listNotes = listNotes;
        this.listNotesExtra = listNotesExtra;
		transform.position = defaultPos;
        if (text != null)
        {
            text.gameObject.SetActive(true);
            text.text = getLog();
        }

		StartCoroutine(startMoving());
    }

	public void showBoxSelectedFail(GameController gameController, Vector3 scale, Vector3 pos) {
        this.gameController = gameController;
		gameObject.SetActive(true);
		transform.localScale = scale;
		transform.position = pos;
        anim.Play("BoxSelectedFail");    
    }

	//set scale for box.
    public void setScaleBox(float scaleY, int numNote)
    {
        if (numNote == 1) {
            transform.localScale = new Vector2(1.54f, scaleY);
        } else {
            sizeY = scaleY;
            backObj.transform.localScale = new Vector2(1.54f, scaleY);
            lineObj.transform.localScale = new Vector2(1.54f, scaleY - 2.3f);
            // The collider is 0.6 taller than the drawn back, and its offset of half that height
            // makes it extend upward from the box pivot.
            boxCollider.size = new Vector3(2.0f, scaleY + 0.6f, 1f);
            boxCollider.offset = new Vector2(0, (scaleY + 0.6f) / 2f);
        
            //add dot daskes.
            // There is one dot slot per note.
            int num = listNotes.Count;
            // The dot list is kept across pool reuse. Slot 0 is the template object itself, so it
            // is shown or hidden like any other slot.
            if (listDot == null) {
                listDot = new ArrayList();
                listDot.Add(dotObjBase);/////first is clone object.
            }
            // Walks the larger of the note count and the dot count. With 4 dots and 2 notes, slots
            // 2 and 3 are hidden. With 1 dot and 3 notes, slots 1 and 2 are cloned.
            int count = num > listDot.Count ? num : listDot.Count;
            for (int i = 0; i < count; i++) {
                if (i < listDot.Count) {
                    GameObject go = (GameObject)listDot[i];

                    // Only notes higher than 0.15 get a visible dot, so notes at the very bottom
                    // of the box show none.
                    if (i < num && ((MusicNoteData)listNotes[i]).sizeY > 0.15f)
                    {
                        go.SetActive(true);
                        go.transform.position = new Vector3(dotObjBase.transform.position.x, dotStartTransform.position.y + ((MusicNoteData)listNotes[i]).sizeY, 1f);
                    }
                    else
                    {
                        go.SetActive(false);
                    }

                } else {
                    GameObject go = GameObject.Instantiate(dotObjBase);
                    go.transform.SetParent(overlayObj.transform);
                    go.transform.localScale = dotObjBase.transform.localScale;
                    go.transform.position = new Vector3(dotObjBase.transform.position.x, dotStartTransform.position.y + ((MusicNoteData)listNotes[i]).sizeY, 1f);
                    if (((MusicNoteData)listNotes[i]).sizeY > 0.15f)
                    {
                        go.SetActive(true);
                    }
                    else
                    {
                        go.SetActive(false);
                    }
                    listDot.Add(go);
                }
            }
            selectedObj.transform.localScale = new Vector3(1f, 1f, 1f);
            selectedObj.SetActive(false);
            selectedCircleObj.SetActive(false);
        }
    }

	///get list note that first notes.
    public ArrayList getListNotesFirst()
    {
        ArrayList res = new ArrayList();
        // Returns the not-yet-played notes at height 0 and marks them played, so a second call
        // returns none until they are reset.
        foreach (MusicNoteData data in listNotes) {
			if(!data.isPlayed && data.sizeY == 0) {
                data.isPlayed = true;
                res.Add(data);
            }
        }
        return res;
    }

	//get list note valid with touch position.
    public ArrayList getListNotes(float currentTouchSize)
    {
        // The sign is dropped, so only the size of the container's move counts.
        currentTouchSize = Mathf.Abs(currentTouchSize);
        currentTouchSize = currentTouchSize - startTouchSizeY;
        ArrayList res = new ArrayList();
		foreach (MusicNoteData data in listNotes) {
            // Every note at or below the reached height is played and flagged together, so a large
            // jump in one frame plays several notes at once.
            if (!data.isPlayed && data.sizeY <= currentTouchSize)
            {
                data.isPlayed = true;
                res.Add(data);
            }
        }
        return res;
    }

    public ArrayList getListNotesTrack2(float currentTouchSize) {
        // Unlike getListNotes, no start height is subtracted, so extra-track notes are measured
        // from the bottom of the box.
        currentTouchSize = Mathf.Abs(currentTouchSize);
        
        ArrayList res = new ArrayList();
        foreach (MusicNoteData data in listNotesExtra)
        {
            if (!data.isPlayed && data.sizeY <= currentTouchSize)
            {
                data.isPlayed = true;
                res.Add(data);
            }
        }
        return res;
    }

    private float getTimeLengthBySize(float sizeY) {
        return (sizeY - startTouchSizeY) * gameController.musicController.levelData.minLength / 3f;
    }

	//end moving.
	public void endMoving() {
		gameObject.SetActive(false);
		// The object goes back to the pool here, so any later use of this box must come through
		// initBox again.
		pool.backToCache(gameObject);

		if(text != null) {
			text.gameObject.SetActive(false);
		}
        isPlaying = false;
		gameController.countBoxPass ();
	}

    //when player touched
    public bool touchedBox(float sizeY, float boxContainerPos) {
        if (!isTouched) {
            // A multi-note box touched at height 3 or above is refused, and the caller gets false.
            if (num > 1 && sizeY >= 3f)
            {
                return false;
            }
            anim.Play("BoxDestroy");
            isTouched = true;
            startTouchSizeY = sizeY;
            this.boxContainerPos = boxContainerPos;

            //check for long touch.
            if (num > 1) {
                // The highlight starts at the touch height, and its circle sits 0.25 below that
                // point.
                selectedObj.transform.localScale = new Vector3(selectedObj.transform.localScale.x, sizeY, selectedObj.transform.localScale.z);
                selectedCircleObj.transform.position = new Vector3(selectedCircleObj.transform.position.x, transform.position.y + sizeY - 0.25f, 1f);
                canTouchLong = true;
            }

            // True only for the first accepted touch in each use; later calls return false until
            // initBox resets isTouched.
            return true;
        }

        return false;
    }

	///check when be touched for long
    public void longTouchedBox(float sizeTouchedY)
    {
        // Long-press display and tracking stop once the score has been counted.
        if (!isCalculateScore && num > 1) {
            selectedObj.SetActive(true);
			selectedCircleObj.SetActive(true);
			if(selectedObj.transform.localScale.y < sizeY) {
				selectedObj.transform.localScale = new Vector3(selectedObj.transform.localScale.x, sizeTouchedY, selectedObj.transform.localScale.z);
			} else {
                selectedObj.transform.localScale = new Vector3(selectedObj.transform.localScale.x, sizeY, selectedObj.transform.localScale.z);
			}
			// The circle moves up at the game's box speed until it is within 0.8 of the box top.
			if (selectedCircleObj.transform.position.y <= transform.position.y + sizeY - 0.8f)
			{
                selectedCircleObj.transform.position += Vector3.up * gameController.boxSpeed * Time.deltaTime;
			}
			
			if(maxSizeTouchY < sizeTouchedY) {
				maxSizeTouchY = sizeTouchedY;
			}
        }
    }

	///This will be call in GameController when player wasn't touch last note in Box for long.
	///So we only need call one time in number of touched and check if this box touched for long.
	public void touchEnd() {
		// Untouched boxes score nothing, and a touched box scores once.
		if(isTouched && !isCalculateScore) {
            int numScore = calculateScore();
            gameController.updateScore(gameController.score + numScore);
            isCalculateScore = true;
		}
	}

    //calculate score, if touch number 1(click). return 1 else return number score.
    public int calculateScore() {
        if (num == 1)
        {
            return 1;
        }
        else {
            // A long box scores one point per 3 units held, rounded down; for example, a
            // maxSizeTouchY of 7.5 gives 2.
            return Mathf.FloorToInt(maxSizeTouchY / 3);
        }
    }

	private void removeBox() {
	}

    private void endBoxSelectedFailAnimation() {
        gameObject.SetActive(false);
        gameController.gameOver();
    }

	///call when last note in box not be touched.
	private void checkGameOver() {
        // Triggers only when the box reached Bottom1 untouched while the game is running, and
        // tells GameController whether it was a long box.
        if (!isTouched && gameController.isPlaying())
        {
            gameController.showPreGameOverByNoteOver(gameObject, num > 1);
        }
	}

	/// <summary>
	/// Builds a text dump of the main notes, then a separator line, then the extra-track notes.
	/// </summary>
	public string getLog() {
		string res = "=============================================";
		res += " \nNum :: " + num + "\nSpeed :: " + speed;
		foreach(MusicNoteData data in listNotes) {
			res += "\n NoteId :: " + data.id + " - length :: " + data.noteLength;
		}
		res += "=============================================";
        foreach (MusicNoteData data in listNotesExtra) {
            res += "\n NoteId :: " + data.id + " - length :: " + data.noteLength;
        }
		return res;
	}

	/// <summary>
	/// Waits one fixed step before clearing the touch and score state and replaying the init
	/// animation.
	/// </summary>
	IEnumerator startMoving() {
		yield return new WaitForFixedUpdate();
		isTouched = false;
		canCheckSpeed = true;
		isCalculateScore = false;
		maxSizeTouchY = 0f;
		canTouchLong = false;
        anim.Play("BoxInit");
	}
}
