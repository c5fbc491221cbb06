/*
 * Runs a falling-tile rhythm game in which note groups from musicController become pooled boxes,
 * placed in lanes under a container that scrolls down. Touches on those boxes play pooled note
 * sounds. Update drives everything while gameState is PLAYING: it advances currentTimeMusic, lets
 * playMusic spawn further groups and, once the countdown time has passed, moves the container and
 * routes each touch by phase to the handlers. A touch off every box can move the game to
 * PRE_GAME_OVER, and once every generated box has been counted as passed, a faster round starts.
 * Pools, counters and lane history are shared state that _resetBox clears, and initGame builds the
 * musicController that spawning and resets read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene controller reached through the static THIS; box objects receive it through setInfo when
/// they are created.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; a second instance overwrites it.
    /// </summary>
    public static GameController THIS;

    /// <summary>
    /// Only PLAYING lets Update advance time, spawn boxes and read touches; the P and L keys force
    /// PREPARING or PLAYING directly.
    /// </summary>
    public enum GAME_STATE
    {
        PREPARING,
        PLAYING,
        PAUSE,
        GAME_OVER,
        PRE_GAME_OVER,
    }

    public static int BOX_SQUARE = 1;
    public static int BOX_CIRCLE = 2;
    public static int BOX_TRIANGLE = 3;
    public static int BOX_BALL_ADDED = 4;
    public static int BOX_DIAMOND = 5;

    /// <summary>
    /// Ids in this inclusive range play ListNotesAudio[id - 21]: id 21 uses element 0 and id 108
    /// uses element 87, so the array needs 88 clips. Ids outside it use Instrument1 with a computed
    /// pitch.
    /// </summary>
    public static int START_INDEX_NOTE = 21;
    public static int END_INDEX_NOTE = 108;
    public const float DEFAULT_BOX_SPEED = 10;
    public const float DEFAULT_BOX_SIZE = 3;
    /// <summary>
    /// Equal to START_INDEX_NOTE, so the fail sound is the first clip of ListNotesAudio.
    /// </summary>
    public const int NOTE_SOUND_FAIL_ID = 21;
    /// <summary>
    /// Start copies Inst1Offset and Vol1 into OctaveOffset and CurrentVol, and _playSound's
    /// out-of-range pitch formula reads Inst1Offset.
    /// </summary>
    public int Inst1Offset = -9;
    public float Vol1 = 0.5f;

    public int Inst2Offset = -12;
    public float Vol2 = 0.5f;

    public int Inst3Offset = -21;
    public float Vol3 = 0.5f;


    public ArrayList balls;

    public GameObject worldGame;
    public GameObject worldCanvas;
    public GameObject boxsContainer;
    public GameObject boxSquarePrefab;
    public GameObject boxSquareLongPrefab;
    public GameObject boxNumTxtPrefab;


    /// <summary>
    /// Lane anchors. _getBoxPos indexes 0 to 3, so at least four are needed, showPreGameOver scans
    /// them all and revival measures from element 0.
    /// </summary>
    public Transform[] defaulBoxPos;

    public int maxRound = 3;

    public BoxBase boxSelectedFail;

    /// <summary>
    /// Lanes taken by the previous group; _getBoxPos keeps the new group out of them. -1 means no
    /// lane.
    /// </summary>
    int lastBoxPos1 = -1, lastBoxPos2 = -1;
    /// <summary>
    /// Lanes picked for the group being spawned; playMusic shifts them into lastBoxPos1/2 and
    /// clears them after each group.
    /// </summary>
    int currentBoxPos1 = -1, currentBoxPos2 = -1;


    public AudioClip[] ListNotesAudio;
    public AudioClip Instrument1;
    public AudioClip Instrument2;
    public AudioClip Instrument3;
    /// <summary>
    /// Volume read by _playSound at the moment it starts a sound; showPreGameOver lifts it to 1 for
    /// one call only.
    /// </summary>
    private float CurrentVol;
    [SerializeField]
    private int OctaveOffset;
    public int TransposeOffset;

    public GAME_STATE gameState;

    public float boxMoveUp;
    public float timeWaitNextBox;
    public int score;

    /// <summary>
    /// Boxes generated this round; it also supplies each box's id, starting at 1 because
    /// generateBox increments it before initBox.
    /// </summary>
    int numBoxGen;
    /// <summary>
    /// Raised by countBoxInScreen; playMusic compares it with numBoxGen to limit how far generation
    /// runs ahead.
    /// </summary>
    int numBoxInScreen;
    /// <summary>
    /// Raised by countBoxPass; reaching numBoxGen ends the round.
    /// </summary>
    int numBoxPass;
    int currentRound = 1;

    float currentTime;

    public float boxSpeed;


    /// <summary>
    /// Height of the first box of the latest group; with lastTransformNote it places the next group
    /// directly above.
    /// </summary>
    float lastScaleY;

    bool isNoteMoving;

    /// <summary>
    /// Boxes under any touch in the previous touch frame; Update compares it with the current frame
    /// to end boxes a finger slid off.
    /// </summary>
    ArrayList touchedBoxs = new ArrayList();

    GameObject lastObjectTouched = null;
    Transform lastTransformNote;

    /// <summary>
    /// One pool per prefab; listInUse is what showPreGameOver and revival scan.
    /// </summary>
    public PoolGameObject boxSquarePool = new PoolGameObject();
    public PoolGameObject boxSquareLongPool = new PoolGameObject();
    public PoolGameObject boxNumPool = new PoolGameObject();

    /// <summary>
    /// Mirrors Time.timeScale as last set by changeGameSpeed.
    /// </summary>
    float gameSpeed = 1.0f;

    /// <summary>
    /// Seconds since the round was reset; movement and touch handling wait until it exceeds
    /// timeWaitBeforStart.
    /// </summary>
    public float currentTimeMusic;
    public float timeOffset = 0.6f;
    /// <summary>
    /// The countdown runs from this value minus 1, so the default 4 shows 3, 2, 1 and then "Start".
    /// </summary>
    public int timeWaitBeforStart = 4;

    public MusicController musicController;

    public TimeCountDown startTimeCountDown;
    public Text numRoundText;
    public GameObject numStar1;
    public GameObject numStar2;
    public GameObject numStar3;
    public GameObject buttonStart;

    /// <summary>
    /// The wait is 0.3 s, which matches the 0.3 s DOFade in
    /// backSoundToCache so the source goes back to the pool only after the fade ends.
    /// </summary>
    WaitForSeconds waitFadeOut = new WaitForSeconds(0.3f);

    /// <summary>
    /// Created in Start, so getSound depends on Start having run.
    /// </summary>
    PoolGameObject soundsPool;

    /// <summary>
    /// Awake runs before every Start, so other components can use THIS from their own Start.
    /// </summary>
    void Awake()
    {
        THIS = this;
    }

    void Start()
    {
        soundsPool = new PoolGameObject();
        this.CurrentVol = this.Vol1;
        this.OctaveOffset = this.Inst1Offset;
    }

    /// <summary>
    /// Returns false and changes nothing if speed equals the current value or is zero or negative.
    /// Otherwise it sets the global Time.timeScale, which scales deltaTime for box movement and the
    /// WaitForSeconds delays in the coroutines. initGame's call with 1 returns false while
    /// gameSpeed is still 1.
    /// </summary>
    public bool changeGameSpeed(float speed)
    {
        if (gameSpeed != speed && speed > 0)
        {
            Time.timeScale = speed;
            gameSpeed = speed;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each round adds 1 to boxSpeed: 10 plus offsetSpeed 0 becomes 11 in round 2. boxSpeed is
    /// reset only through resetSpeed. _resetBox clears boxes and counters before startGame(true)
    /// shows the round banner.
    /// </summary>
    public void startNextRound()
    {
        currentRound++;
        boxSpeed = boxSpeed + 1;
        _resetBox();
        startGame(true);
        Debug.Log("startNextRound :: " + currentRound);
    }

    /// <summary>
    /// Spawns one group per call while notes remain and fewer than 5 generated boxes are still
    /// uncounted by countBoxInScreen. For example, 7 generated and 3 on screen gives 4, so another
    /// group is spawned. Each group entry becomes one box; entry 0 picks its lane first and later
    /// entries take the other half.
    /// </summary>
    private void playMusic()
    {
        if (numBoxGen < musicController.levelData.numNote && (numBoxGen - numBoxInScreen) < 5)
        {
            ArrayList nextNotes = musicController.getNextNotes();
            if (nextNotes != null)
            {
                int index = 0;
                foreach (Hashtable item in nextNotes)
                {
                    // These are unboxing casts, so each Hashtable value must be stored as exactly
                    // int or float; any other numeric type throws InvalidCastException.
                    ArrayList notes = (ArrayList)item["notes"];
                    ArrayList notesExtra = (ArrayList)item["extra_notes"];
                    int numTile = (int)item["num"];
                    float lengthNote = (float)item["length"];
                    float speedNote = (float)item["speed"];
                    float sizeNote = (float)item["size_y"];
                    generateBox(notes, notesExtra, numTile, lengthNote, speedNote, sizeNote, index);
                    index++;
                }
                // The group's lanes become the lanes the next group must avoid.
                lastBoxPos1 = currentBoxPos1;
                lastBoxPos2 = currentBoxPos2;
                currentBoxPos1 = -1;
                currentBoxPos2 = -1;
            }
        }
    }

    /// <summary>
    /// Reuses a cached sound object or creates one with an AudioSource and registers it with the
    /// pool. The Instrument1 clip set here is replaced by _playSound on every play.
    /// </summary>
    GameObject getSound()
    {
        GameObject soundObj = soundsPool.getInCache();
        if (soundObj == null)
        {
            soundObj = new GameObject();
            soundObj.AddComponent<AudioSource>();
            soundObj.GetComponent<AudioSource>().clip = this.Instrument1;
            soundsPool.cacheNew(soundObj);
        }

        return soundObj;
    }

    // Update is called once per frame
    void Update()
    {
        // Key shortcuts play fixed ids for 1000 ms. 18, 19 and 20 lie below START_INDEX_NOTE and
        // use the Instrument1 pitch path, F plays the fail clip, and 22 plays clip index 1.
        if (Input.GetKeyDown(KeyCode.A))
        {
            _playSound(18, 1000);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            _playSound(19, 1000);
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            _playSound(20, 1000);
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            _playSound(NOTE_SOUND_FAIL_ID, 1000);
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            _playSound(22, 1000);
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
        }
        else if (Input.GetKeyDown(KeyCode.K))
        {
            isNoteMoving = !isNoteMoving;
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            gameState = GAME_STATE.PREPARING;
        }
        else if (Input.GetKeyDown(KeyCode.L))
        {
            gameState = GAME_STATE.PLAYING;
        }

        // Spawning begins as soon as the state is PLAYING, so boxes already exist during the
        // countdown, before the container starts to move.
        if (gameState == GAME_STATE.PLAYING)
        {
            currentTimeMusic += Time.deltaTime;
            playMusic();
            if (currentTimeMusic > timeWaitBeforStart)
            {
                isNoteMoving = true;
                // Movement is boxSpeed units per second in world space: at boxSpeed 10 and 60 fps,
                // the container drops about 0.167 units per frame.
                boxsContainer.transform.position +=
                    boxSpeed*Vector3.down*Time.deltaTime;
                int countTouch = Input.touchCount;
                if (countTouch > 0)
                {
                    ArrayList currentTouchedBoxs = new ArrayList();
                    for (int i = 0; i < countTouch; i++)
                    {
                        Touch touch = Input.GetTouch(i);
                        TouchPhase phase = touch.phase;
                        Vector3 mousePos2D = Camera.main.ScreenToWorldPoint(touch.position);
                        Vector2 mousePos = new Vector2(mousePos2D.x, mousePos2D.y);
                        // A zero-length ray at the touch's world point returns the collider lying
                        // under the finger.
                        RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);
                        switch (phase)
                        {
                            // A first contact on a "Box"-tagged collider starts that box. Any
                            // other first contact goes to showPreGameOver, which fails only if the
                            // point lies within an active box's height span and within a lane.
                            case TouchPhase.Began:
                                if (hit.collider != null && hit.collider.gameObject.tag.Equals("Box"))
                                {
									handleTouchOnNote(hit.collider.gameObject, i, hit);
									currentTouchedBoxs.Add(hit.collider.gameObject);
                                }
                                else
                                {
                                    showPreGameOver(mousePos);
                                }
                                break;
                            // Moved and Stationary are handled alike: both feed
                            // handleLongTouchedOnNote and keep the box in this frame's list.
                            case TouchPhase.Moved:
                                if (hit.collider != null && hit.collider.gameObject.tag.Equals("Box"))
                                {
									handleLongTouchedOnNote(hit.collider.gameObject, i, hit);
									currentTouchedBoxs.Add(hit.collider.gameObject);
                                }
                                break;
                            case TouchPhase.Stationary:
                                if (hit.collider != null && hit.collider.gameObject.tag.Equals("Box"))
                                {
									handleLongTouchedOnNote(hit.collider.gameObject, i, hit);
									currentTouchedBoxs.Add(hit.collider.gameObject);
                                }
                                break;
                            // Ended boxes are not added to currentTouchedBoxs;
                            // handleTouchEndOnNote has already dropped them from touchedBoxs, so
                            // the loop below does not end them twice.
                            case TouchPhase.Ended:
                                if (hit.collider != null && hit.collider.gameObject.tag.Equals("Box"))
                                {
                                    handleTouchEndOnNote(hit.collider.gameObject, i);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // Runs only in frames with at least one touch. Boxes held last frame and hit
                    // by no touch now receive touchEnd, matched by boxID.
                    foreach (GameObject gameObject in touchedBoxs)
                    {
                        bool isTouched = false;
                        BoxBase boxBase = gameObject.GetComponent<BoxBase>();
                        foreach (GameObject gameObject1 in currentTouchedBoxs)
                        {
                            BoxBase boxBase1 = gameObject1.GetComponent<BoxBase>();
                            if (boxBase1.boxID == boxBase.boxID)
                            {
                                isTouched = true;
                            }
                        }
                        if (!isTouched)
                        {
                            boxBase.touchEnd();
                        }
                    }
                    touchedBoxs = currentTouchedBoxs;
                }
            }
        }
    }

	/// <summary>
	/// posYTouch is the touch height relative to the box origin. Sound plays only if touchedBox
	/// accepts the touch, given that height and the container's y, and getListNotes returns notes
	/// for it.
	/// </summary>
	void handleTouchOnNote(GameObject boxObj, int index, RaycastHit2D hit)
	{
		BoxBase box = boxObj.GetComponent<BoxBase>();
		float posYTouch = hit.point.y - boxObj.transform.position.y;
		if (box.touchedBox(posYTouch, boxsContainer.transform.position.y))
		{
			ArrayList notes = box.getListNotes(posYTouch);

			if (notes.Count > 0)
				playListSound(notes);
		}
		lastObjectTouched = boxObj;
	}

	/// <summary>
	/// Only boxes with canTouchLong respond. The notes returned for the current height are played
	/// on every frame the finger stays on the box.
	/// </summary>
	void handleLongTouchedOnNote(GameObject boxObj, int index, RaycastHit2D hit)
	{
		BoxBase box = boxObj.GetComponent<BoxBase>();
		if (box.canTouchLong)
		{
			float posYTouch = hit.point.y - boxObj.transform.position.y;
			box.longTouchedBox(posYTouch);
			ArrayList notes = box.getListNotes(posYTouch);

			if (notes.Count > 0)
				playListSound(notes);
		}
	}


	/// <summary>
	/// Ends the box and removes its entry from touchedBoxs by boxID; if several entries match, the
	/// last one found is removed.
	/// </summary>
	void handleTouchEndOnNote(GameObject boxObj, int index)
	{
		if (boxObj != null)
		{
			BoxBase box = boxObj.GetComponent<BoxBase>();
			box.touchEnd();
			lastObjectTouched = null;
			int indexTouchedBoxs = -1;
			for (int j = 0; j < touchedBoxs.Count; j++)
			{
				GameObject gameObject = (GameObject)touchedBoxs[j];
				BoxBase boxBase = gameObject.GetComponent<BoxBase>();
				if (boxBase.boxID == box.boxID)
				{
					indexTouchedBoxs = j;
				}
			}
			if (indexTouchedBoxs != -1)
			{
				touchedBoxs.RemoveAt(indexTouchedBoxs);
			}
		}
	}

    /// <summary>
    /// Each element is cast to MusicNoteData, so the list must hold only that type.
    /// </summary>
    public void playListSound(ArrayList listNote, bool isExtra = false)
    {
        foreach (MusicNoteData noteData in listNote)
        {
            playSound(noteData, isExtra);
        }
    }

    void playSound(MusicNoteData note, bool isExtra = false)
    {
        _playSound(note.id, note.noteLength, isExtra);
    }

    /// <summary>
    /// Takes a pooled source, stops it if it is still sounding, chooses the clip and pitch, sets
    /// the volume and plays it. backSoundToCache then returns the source to the pool after length
    /// milliseconds plus the fade.
    /// </summary>
    void _playSound(int id, float length, bool isExtra = false)
    {
        GameObject sound = getSound();
        if (sound.GetComponent<AudioSource>().isPlaying)
        {
            sound.GetComponent<AudioSource>().Stop();
        }
        if (id >= START_INDEX_NOTE && id <= END_INDEX_NOTE)
        {
            sound.GetComponent<AudioSource>().pitch = 1.0f;
            sound.GetComponent<AudioSource>().clip = this.ListNotesAudio[id - START_INDEX_NOTE];
        }
        else
        {
            Debug.LogWarning("PLAY UNWANT NOTE ID " + id);
            sound.GetComponent<AudioSource>().clip = this.Instrument1;
			// Pitch doubles every 12 ids. For id 18 with Inst1Offset -9: (18 - 45 + 9) / 12 =
			// -1.5, giving a pitch of 2^-1.5 ≈ 0.354.
			sound.GetComponent<AudioSource>().pitch = Mathf.Pow(2, (id - 45 - this.Inst1Offset) / 12f);
        }

		// Extra notes play 0.2 quieter: CurrentVol 0.5 gives 0.3. This line sets the volume before
		// every play, so the fade to 0 in backSoundToCache does not carry over to reuse.
		sound.GetComponent<AudioSource>().volume = isExtra ? this.CurrentVol - 0.2f : this.CurrentVol;
        sound.GetComponent<AudioSource>().Play();
        StartCoroutine(backSoundToCache(sound.GetComponent<AudioSource>(), length));

    }

    /// <summary>
    /// length is in milliseconds: 1000 waits 1 s, then 0.3 s of fade. SetId(this) lets OnDestroy
    /// kill these fades.
    /// </summary>
    IEnumerator backSoundToCache(AudioSource sound, float length)
    {
        yield return new WaitForSeconds(length / 1000);
        sound.DOFade(0, 0.3f).SetId(this);
        yield return waitFadeOut;
        soundsPool.backToCache(sound.gameObject);
    }


    /// <summary>
    /// A zero length is replaced by the level's minLength. The round's first box sits at a lane
    /// anchor. Each later group's first box sits at the previous first box's y plus its height: y 5
    /// with height 3 gives y 8. Other boxes in a group share that y, in other lanes.
    /// </summary>
    void generateBox(ArrayList listNote, ArrayList listNoteExtra, int numNote, float lengthNote, float speed, float sizeY, int index = 0)
    {
        GameObject boxObj = getBox(numNote);

        BoxBase box = boxObj.GetComponent<BoxBase>();
        int minLength = this.musicController.levelData.minLength;
        lengthNote = lengthNote == 0 ? minLength : lengthNote;
        float scaleY = sizeY;
        Vector3 posBox;
        if (numBoxGen == 0)
        {
            posBox = _getBoxPos(0);
        }
        else
        {
            if (index == 0)
            {
                posBox = new Vector3(_getBoxPos(index).x, lastTransformNote.position.y + lastScaleY, 1f);
            }
            else
            {
                posBox = new Vector3(_getBoxPos(index).x, lastTransformNote.position.y, 1f);
            }
        }
        numBoxGen++;
        box.initBox(numBoxGen, numNote, speed, lengthNote, listNote, listNoteExtra, posBox);
        box.setScaleBox(scaleY, numNote);
        if (index == 0)
        {
            lastTransformNote = boxObj.transform;
            lastScaleY = scaleY;
        }
    }


    /// <summary>
    /// numNote 1 takes the short-box pool and any other value takes the long-box pool. New boxes
    /// are parented to the container so they scroll with it, and setInfo gives them this controller
    /// and their pool. In DEBUG, a label follows each box.
    /// </summary>
    GameObject getBox(int numNote)
    {
        if (numNote == 1)
        {
            GameObject boxChosen = boxSquarePool.getInCache();
            if (boxChosen == null)
            {
                boxChosen = Instantiate(boxSquarePrefab);
                boxChosen.transform.SetParent(boxsContainer.transform);
                boxSquarePool.cacheNew(boxChosen);
                BoxBase box = boxChosen.GetComponent<BoxBase>();
                box.setInfo(this, boxSquarePool);
                if (GameConfig.DEBUG)
                {
                    GameObject boxNumTxt = Instantiate(boxNumTxtPrefab);
                    boxNumTxt.transform.parent = worldCanvas.transform;
                    box.text = boxNumTxt.GetComponent<GUIText>();
                    HoveringText hoveringText = boxNumTxt.GetComponent<HoveringText>();
                    hoveringText.target = boxChosen.transform;
                }
            }
            return boxChosen;
        }
        else
        {
            GameObject boxChosen = boxSquareLongPool.getInCache();

            if (boxChosen == null)
            {
                boxChosen = Instantiate(boxSquareLongPrefab);
                boxChosen.transform.SetParent(boxsContainer.transform);
                boxSquareLongPool.cacheNew(boxChosen);
                BoxBase box = boxChosen.GetComponent<BoxBase>();
                box.setInfo(this, boxSquareLongPool);
                if (GameConfig.DEBUG)
                {
                    GameObject boxNumTxt = Instantiate(boxNumTxtPrefab);
                    boxNumTxt.transform.parent = worldCanvas.transform;
                    box.text = boxNumTxt.GetComponent<GUIText>();
                    HoveringText hoveringText = boxNumTxt.GetComponent<HoveringText>();
                    hoveringText.target = boxChosen.transform;
                }
            }

            return boxChosen;
        }
    }

    public void countBoxInScreen()
    {
        numBoxInScreen++;
    }

    /// <summary>
    /// Starts the next round once every box generated so far is counted, for example 40 of 40.
    /// revival also calls this for each box it removes.
    /// </summary>
    public void countBoxPass()
    {
        numBoxPass++;
        if (numBoxPass == numBoxGen)
        {
            startNextRound();
        }
    }

    /// <summary>
    /// Index 0 draws any lane from 0 to 3 not used by the last group. Other indexes draw from the
    /// opposite half (2 to 3 if the first lane is 0 or 1, else 0 to 1), also avoiding the first
    /// lane and the last group's lanes. With a first lane of 1 and last lanes 2 and -1, the second
    /// lane must be 3.
    /// </summary>
    Vector3 _getBoxPos(int index = 0)
    {
        int num = 0;
        if (index == 0)
        {
            num = UnityEngine.Random.Range(0, 4);
            while (num == lastBoxPos1 || num == lastBoxPos2)
            {
                num = UnityEngine.Random.Range(0, 4);
            }
            currentBoxPos1 = num;
        }
        else
        {
            if (currentBoxPos1 < 2)
            {
                num = UnityEngine.Random.Range(2, 4);
            }
            else
            {
                num = UnityEngine.Random.Range(0, 2);
            }
            while (num == lastBoxPos1 || num == lastBoxPos2 || num == currentBoxPos1)
            {
                if (currentBoxPos1 < 2)
                {
                    num = UnityEngine.Random.Range(2, 4);
                }
                else
                {
                    num = UnityEngine.Random.Range(0, 2);
                }
            }
            currentBoxPos2 = num;
        }
        return defaulBoxPos[num].position;
    }

    public bool isPlaying()
    {
        return gameState == GAME_STATE.PLAYING;
    }

    /// <summary>
    /// Short boxes are checked first, using localScale.y as their height; long boxes use backObj's
    /// height. A box counts when y ≤ touch y &lt; y + height. The box's own x is not compared: the
    /// touch only has to lie within 0.78 of any lane centre. The first match fails the game, plays
    /// the fail sound and shows the fail marker in that lane.
    /// </summary>
    public void showPreGameOver(Vector2 mousePos2D)
    {
        foreach (GameObject boxObj in boxSquarePool.listInUse)
        {
            if (boxObj.transform.position.y <= mousePos2D.y)
            {
                if ((boxObj.transform.position.y + boxObj.transform.localScale.y) > mousePos2D.y)
                {
                    for (int i = 0; i < defaulBoxPos.Length; i++)
                    {
                        Transform lane = defaulBoxPos[i];
                        if (mousePos2D.x >= (lane.position.x - 0.78f))
                        {
                            if (mousePos2D.x < (lane.position.x + 0.78f))
                            {
                                gameState = GAME_STATE.PRE_GAME_OVER;
                                // _playSound reads CurrentVol immediately, so raising it to 1
                                // around this one call plays the fail sound at full volume; Vol1
                                // is then restored.
                                this.CurrentVol = 1f;
                                _playSound(NOTE_SOUND_FAIL_ID, 2 * 1000);
                                this.CurrentVol = this.Vol1;
                                boxSelectedFail.showBoxSelectedFail(this, new Vector3(boxSelectedFail.transform.localScale.x, boxObj.transform.localScale.y, boxObj.transform.localScale.z), new Vector3(lane.position.x, boxObj.transform.position.y, boxObj.transform.position.z));
                                return;
                            }
                        }
                    }
                }
            }
        }
        foreach (GameObject boxObj in boxSquareLongPool.listInUse)
        {
            BoxBase boxBase = boxObj.GetComponent<BoxBase>();
            if (boxObj.transform.position.y <= mousePos2D.y)
            {
                if ((boxObj.transform.position.y + boxBase.backObj.transform.localScale.y) > mousePos2D.y)
                {
                    for (int i = 0; i < defaulBoxPos.Length; i++)
                    {
                        Transform lane = defaulBoxPos[i];
                        if (mousePos2D.x >= (lane.position.x - 0.78f))
                        {
                            if (mousePos2D.x < (lane.position.x + 0.78f))
                            {
                                gameState = GAME_STATE.PRE_GAME_OVER;
                                this.CurrentVol = 1f;
                                _playSound(NOTE_SOUND_FAIL_ID, 2 * 1000);
                                this.CurrentVol = this.Vol1;
                                boxSelectedFail.showBoxSelectedFail(this, new Vector3(boxSelectedFail.transform.localScale.x, boxBase.backObj.transform.localScale.y, boxObj.transform.localScale.z), new Vector3(lane.position.x, boxObj.transform.position.y, boxObj.transform.position.z));
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the container up 3 units over 2 seconds, plays the fail sound at the current volume
    /// and marks the box; long boxes use backObj's scale for the marker.
    /// </summary>
    public void showPreGameOverByNoteOver(GameObject boxObj, bool isLongNote)
    {
        gameState = GAME_STATE.PRE_GAME_OVER;
        iTween.MoveTo(boxsContainer, boxsContainer.transform.position + 3 * Vector3.up, 2);
        _playSound(NOTE_SOUND_FAIL_ID, 2 * 1000);
        if (isLongNote)
        {
            BoxBase boxBase = boxObj.GetComponent<BoxBase>();
            boxSelectedFail.showBoxSelectedFail(this, boxBase.backObj.transform.localScale, boxObj.transform.position);
        }
        else
        {
            boxSelectedFail.showBoxSelectedFail(this, boxObj.transform.localScale, boxObj.transform.position);
        }
    }

    public void gameOver()
    {
        Debug.Log("GameOver");
        gameState = GAME_STATE.GAME_OVER;
        // currentRound - 1 is the number of completed rounds.
        GameStatic.ins.mainUI.showGameOver(this.musicController.levelData.songName, this.score, this.currentRound - 1, this.musicController.levelData.songID);
    }

    /// <summary>
    /// Full reset for a new run: level speed, empty pools, round 1 and score 0, with the start
    /// button shown. It needs musicController to exist.
    /// </summary>
    public void replay()
    {
        resetSpeed();
        _resetBox();
        currentRound = 1;
        score = 0;
        buttonStart.SetActive(true);
        GameStatic.ins.mainUI.updateScore(score, false);
        GameStatic.ins.mainUI.updateBottomInfo(this.musicController.levelData.songName, this.musicController.levelData.songID);
    }

    public void resetSpeed()
    {
        // offsetSpeed 2 gives boxSpeed 12.
        boxSpeed = DEFAULT_BOX_SPEED + musicController.levelData.offsetSpeed;
    }

    /// <summary>
    /// Rewinds currentTimeMusic so the countdown runs again. Touched boxes go back to their pools
    /// and count as passed, so this can itself start the next round. The container is then set from
    /// the lowest untouched box: box y 7 and lane 0 at y -3 give offset 10 and container y -10.
    /// </summary>
    public void revival()
    {
        GameStatic.ins.numberRevival++;
        if (buttonStart == null)
        {
            // Looked up by hierarchy path only when the reference is missing.
            buttonStart = GameObject.Find("Canvas").transform.Find("GameContainer/ButtonStart").gameObject;
        }
        buttonStart.SetActive(true);
        currentTimeMusic = 0;
        // -1 means no untouched tile seen yet.
        float minPosY = -1;
        ArrayList removeBoxs = new ArrayList();
        foreach (GameObject boxObj in boxSquarePool.listInUse)
        {
            if (!boxObj.GetComponent<BoxBase>().isTouched && (minPosY == -1 || boxObj.transform.position.y < minPosY))
            {
                minPosY = boxObj.transform.position.y;
            }
            else if (boxObj.GetComponent<BoxBase>().isTouched)
            {
                removeBoxs.Add(boxObj);
            }
        }
        foreach (GameObject boxObj in removeBoxs)
        {
            if (boxObj == null)
                continue;
            boxObj.SetActive(false);
            boxSquarePool.backToCache(boxObj);
            countBoxPass();
        }

        ArrayList removeBoxLong = new ArrayList();
        foreach (GameObject boxObj in boxSquareLongPool.listInUse)
        {
            if (!boxObj.GetComponent<BoxBase>().isTouched && (minPosY == -1 || boxObj.transform.position.y < minPosY))
            {
                minPosY = boxObj.transform.position.y;
            }
            else if (boxObj.GetComponent<BoxBase>().isTouched)
            {
                removeBoxLong.Add(boxObj);
            }
        }
        foreach (GameObject boxObj in removeBoxLong)
        {
            if (boxObj == null)
                continue;
            boxObj.SetActive(false);
            boxSquareLongPool.backToCache(boxObj);
            countBoxPass();
        }
        // With no untouched tile left the board stays where it is. Otherwise it uses the distance between
        // heights, and the container is always moved down, so it assumes the lowest tile is above lane 0.
        if (minPosY == -1)
            return;
        float offsetPos = Mathf.Abs(minPosY - this.defaulBoxPos[0].position.y);
        boxsContainer.transform.position = new Vector3(boxsContainer.transform.position.x, -offsetPos, boxsContainer.transform.position.z);
    }

    /// <summary>
    /// Clears both pools and the music position, zeroes the counters and returns the container to
    /// the origin, so the next round's boxes are placed from zero.
    /// </summary>
    void _resetBox()
    {
        boxSquarePool.deleteAllCurrent();
        boxSquareLongPool.deleteAllCurrent();
        musicController.resetData();
        currentTimeMusic = 0;
        numBoxGen = 0;
        numBoxPass = 0;
        numBoxInScreen = 0;
        boxsContainer.transform.position = Vector3.zero;
    }

    /// <summary>
    /// Builds a new MusicController for the song and restores a time scale of 1 before replay
    /// resets everything.
    /// </summary>
    public void initGame(string songID)
    {
        musicController = new MusicController(songID, this);
        changeGameSpeed(1);
        replay();
    }

    /// <summary>
    /// Shows the start button and rewinds time while leaving existing boxes in place.
    /// </summary>
    public void loadOldGame()
    {
        buttonStart.SetActive(true);
        currentTimeMusic = 0;
    }


    /// <summary>
    /// Passes true to updateScore, where replay passes false.
    /// </summary>
    public void updateScore(int score)
    {
        this.score = score;
        GameStatic.ins.mainUI.updateScore(score, true);
    }

    /// <summary>
    /// The state becomes PLAYING at once, so Update starts spawning and counting time while the
    /// countdown coroutine handles only the display.
    /// </summary>
    public void startGame(bool isNextRound = false)
    {
        gameState = GAME_STATE.PLAYING;
        buttonStart.SetActive(false);
        StartCoroutine(_playPreGame(isNextRound));
    }

    /// <summary>
    /// Waits one frame before showing the countdown. At 0 it shows "Start", and 1 s after
    /// completion it hides the overlays. For later rounds, the banner shows "Round N" up to 3, then
    /// "Endless". Round 2 shows star 1, round 3 shows star 2 and any other round shows star 3.
    /// </summary>
    IEnumerator _playPreGame(bool isNextRound)
    {
        yield return new WaitForEndOfFrame();
        startTimeCountDown.gameObject.SetActive(true);
        startTimeCountDown.StartRun(timeWaitBeforStart - 1, (done) =>
        {
            StartCoroutine(startDisableTimeCountDown(1f));
        }, sec =>
        {
            if (sec == 0)
            {
                startTimeCountDown.setUpdateTextFlag(false);
                startTimeCountDown.setText("Start");
            }
        });
        if (isNextRound)
        {
            numRoundText.gameObject.SetActive(true);
            buttonStart.SetActive(false);
            this.numRoundText.text = this.currentRound > 3 ? "Endless" : "Round " + this.currentRound;
            if (this.currentRound == 2)
            {
                this.numStar1.SetActive(true);
                this.numStar2.SetActive(false);
                this.numStar3.SetActive(false);
            }
            else if (this.currentRound == 3)
            {
                this.numStar1.SetActive(false);
                this.numStar2.SetActive(true);
                this.numStar3.SetActive(false);
            }
            else
            {
                this.numStar1.SetActive(false);
                this.numStar2.SetActive(false);
                this.numStar3.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the countdown, round banner, bottom info and all three stars.
    /// </summary>
    IEnumerator startDisableTimeCountDown(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        startTimeCountDown.gameObject.SetActive(false);
        numRoundText.gameObject.SetActive(false);
        GameStatic.ins.mainUI.bottomInfo.SetActive(false);
        numStar1.SetActive(false);
        numStar2.SetActive(false);
        numStar3.SetActive(false);
    }

    void OnDestroy()
    {
        // Kills the fades tagged with this controller's id without completing them.
        DOTween.Kill(this, false);
    }
}
