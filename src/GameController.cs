/*
 * Runs one session of a block-placing puzzle. Start either restores saved progress or deals a
 * fresh board and block list. Update then drives the daily-mode countdown, the idle hint timer and
 * single-touch dragging. A drag runs through TouchBegan, TouchMoved and TouchEnded, which check
 * the Board component for valid cells and end by placing the block, dropping it into the magic
 * hat, or returning it to its slot. A placement flows through SelectDragBlock, which scores,
 * awards hats, saves progress and calls CheckGameOver. The static gameMode must be set before
 * Start runs, and gameState gates all per-frame work.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Firebase.Analytics;

#pragma warning disable 0168

public class GameController : MonoBehaviour
{

	/// <summary>
	/// The int values are cast into the per-mode tutorial PlayerPrefs key in Start, so renumbering
	/// them changes which saved flags are read.
	/// </summary>
	public enum GameMode
	{
		None = -1,
		CanRotate = 0,
		Classic = 1,
		Bomb = 2,
		Hard = 3,
		DoubleCross = 4,
		DailyMode = 5
	}

	/// <summary>
	/// Static and read in Start, which copies it into Board.gameMode, so it has to be set before
	/// the scene starts; a later change does not reach the board.
	/// </summary>
	public static GameMode gameMode = GameMode.Classic;

	public enum GameState
	{
		Playing,
		Pause,
		GameOver
	}

	private GameData gameData;
	/// <summary>
	/// Update returns early on Pause or GameOver. Daily mode starts in Pause and only switches to
	/// Playing from the begin message's completion callback.
	/// </summary>
	public static GameState gameState;

	private Bounds cameraBounds;
	private float admobHeight;

	/// <summary>
	/// Assigned in Start and cleared in OnDestroy.
	/// </summary>
	public static GameController sharedGameController;

	public GameObject board;
	public GameObject boardUI;
	public GameObject blockList;
	public GameObject blockPrefab;
	public GameObject magicHat;
	public GameObject hatBounds;
	public GameObject hatPosition;
	public GameObject magicWandParent;
	public GameObject particleMagicHatApply;

	public GameObject scoreboard;

	public Button[] buttonRotates;

	private GameObject panelNumHatAdd;

	public Text textNumMagicHat;

	public Text textPointsAdd;
	public Text textPointsScored;
	private GameObject textPointsScoredParent;
	public ScoreLabel scoreLabel;
	public Text textBestScore;
	private GameObject textBestScoreParent;
	public ScoreLabel bestScoreLabel;
	private bool scoreReached100000;

	public Canvas mainCanvas;
	public Canvas bombCanvas;

	public int pointsScored;
	private int lastPointsScored;
	private float pointsAnimDuration;
	/// <summary>
	/// How many thousand-point thresholds have already been rewarded with hats. On resume it is
	/// rebuilt as pointsScored / 1000, so 2450 points counts 2 as already granted.
	/// </summary>
	private int currentNumHatAdded;
	/// <summary>
	/// Hats shown in the popup; they are added to gameData only when the popup's flight animation
	/// completes.
	/// </summary>
	private int numHatAdding;

	public GameObject gameObjectToDrag;
	private bool draggingMode;
	private Vector3 offset;
	private Vector3 v3Target;
	private Vector3 touchWorldPos;
	/// <summary>
	/// Captured in TouchBegan so that a rejected drop, an empty-hat drop or an app resume can put
	/// the block back exactly.
	/// </summary>
	private Vector3 dragObjectOriginal, localScaleOriginal, localPosOriginal;
	private Vector3 dragToPoint;
	/// <summary>
	/// Idle seconds without a drag; at 10 a placeable block plays its hint animation.
	/// </summary>
	private float hintTime;
	private GameObject blockHint;
	private bool isShowHint;
	/// <summary>
	/// Lift applied above the finger while dragging; recomputed per block in TouchBegan.
	/// </summary>
	private Vector3 deltaVector = new Vector3(0, 1, 0);
	private Vector3 blockHintScale = new Vector3(0, 0, 0);
	private RaycastHit hit;
	private Board boardMono;
	public static int bestScoreIndex;
	public Button buttonChangeSkin;
	public GameObject canvasTutorialDoubleCrossPrefab;
	public GameObject canvasButtonDoubleCrossTutorial;

	public GameObject canvasPausePrefab;
	public GameObject canvasMagicHatShopPrefab;
	public GameObject canvasMagicHatTutorialPrefab;
	public GameObject canvasGameOverPrefab;
	public GameObject canvasGameOverUseHatPrefab;
	public GameObject canvasGameOverWatchVideoPrefab;

	public GameObject messageDailyModeRulePrefab;
	public GameObject messageDailyModeBeginPrefab;
	public GameObject messageDailyModeAllClearedPrefab;
	public GameObject messageDailyModeTimeUpPrefab;
	public GameObject messageDailyModeNoMovesPrefab;

	private GameObject canvasGameOver;

	public GameObject bombPrefab;
	public GameObject canvasTime;
	public Text textTime;

	private Vector3 v3touch;
	/// <summary>
	/// Rows and columns the dragged block would complete. These are filled only in DoubleCross and
	/// cleared in HideAllCanClearHighlights.
	/// </summary>
	private int[] rowsBlock;
	private int[] colsBlock;
	/// <summary>
	/// Recomputed each time the dragged block enters a new grid cell, and consumed in TouchEnded to
	/// choose between placing and returning the block.
	/// </summary>
	private bool canFill;
	private bool insideMagicHat;
	/// <summary>
	/// While this or isRunningAddMagicHatEffect is true, Update skips the hint timer and all touch
	/// handling.
	/// </summary>
	public bool isRunningEffect;
	private bool isRunningAddMagicHatEffect;
	private GameObject selectedBlock;
	private GameObject panelBoardCleared;
	/// <summary>
	/// Daily-mode time limit in seconds. tenCountdown is the next whole second, counting down from
	/// 10, at which a tick sound plays.
	/// </summary>
	private float timeCountdown = 90f;
	private int tenCountdown = 10;

	/// <summary>
	/// (-1,-1,-1) means no cell has been visited yet, so the first move of a drag always runs a
	/// validity check.
	/// </summary>
	private Vector3 currentTopLeftIndex = Vector3.one * -1;

	void Start()
	{
		if (VersionConfig.USING_COLOR_BACKGROUND) {
			GameObject go = GameObject.Find ("background");
			if (go) {
				go.SetActive (false);
			}
			ThemeModeController.UpdateThemMode ();
			boardUI.SetActive (false);
		}

		// Prefabs assigned in the inspector take priority; Resources only fills fields left empty.
		if (!canvasPausePrefab) {
			canvasPausePrefab = Resources.Load<GameObject> ("Prefab/CanvasPause");
		}
		if (!canvasMagicHatShopPrefab) {
			canvasMagicHatShopPrefab = Resources.Load<GameObject> ("Prefab/CanvasBuyMagicHat");
		}
		if (!canvasGameOverPrefab) {
			canvasGameOverPrefab = Resources.Load<GameObject> ("Prefab/CanvasGameOver");
		}
		if (!canvasGameOverUseHatPrefab) {
			canvasGameOverUseHatPrefab = Resources.Load<GameObject> ("Prefab/CanvasGameOverUseHat");
		}
		if (!canvasGameOverWatchVideoPrefab) {
			canvasGameOverWatchVideoPrefab = Resources.Load<GameObject> ("Prefab/CanvasGameOverWatchVideo");
		}
		if (!canvasMagicHatTutorialPrefab) {
			canvasMagicHatTutorialPrefab = Resources.Load<GameObject> ("Prefab/CanvasMagicHatTutorial");
		}
		textBestScoreParent = textBestScore.transform.parent.gameObject;
		textPointsScoredParent = textPointsScored.transform.parent.gameObject;

		if (gameMode == GameMode.DailyMode) {
			messageDailyModeRulePrefab = Resources.Load<GameObject> ("Prefab/MessageDailyModeRule");
			messageDailyModeBeginPrefab = Resources.Load<GameObject> ("Prefab/MessageDailyModeBegin");
			messageDailyModeAllClearedPrefab = Resources.Load<GameObject> ("Prefab/MessageDailyModeAllCleared");
			messageDailyModeTimeUpPrefab = Resources.Load<GameObject> ("Prefab/MessageDailyModeTimeUp");
			messageDailyModeNoMovesPrefab = Resources.Load<GameObject> ("Prefab/MessageDailyModeNoMoves");
		} else if (gameMode == GameMode.DoubleCross) {
			if (buttonChangeSkin) {
				buttonChangeSkin.gameObject.SetActive (false);
			}
			magicHat.SetActive (false);
			canvasButtonDoubleCrossTutorial.SetActive (true);
			magicHat = null;
		}
		// Selects the per-board-size slot in the best-score arrays and in the leaderboard key
		// arrays used by GameOver.
		bestScoreIndex = Board.matrixWidth - VersionConfig.DELTA_SIZE;
		gameData = GameData.GetSharedGamedata ();
		gameState = GameState.Playing;

		sharedGameController = this;

		UpdateBestScoreText ();
		UpdateNumMagicHatText ();

		boardMono = board.GetComponent<Board> ();
		boardMono.gameMode = gameMode;
		// A saved game restores the matrix, bomb count, blocks and score, then runs CheckGameOver
		// at once so a saved position with no moves ends immediately.
		GameProgress1010 currentGameProgress = ProgressData.GetGameProgress1010 ();
		if (currentGameProgress != null) {
			boardMono.InitBoard (0, currentGameProgress.matrix);
			boardMono.bombGenerateCount = currentGameProgress.bombGenerateCount;
			blockList.GetComponent<BlockList> ().RandomBlocks (currentGameProgress.blockList);
			pointsScored = currentGameProgress.pointsScored;
			currentNumHatAdded = pointsScored / 1000;
			UpdatePointsScoredText (false);
			CheckGameOver ();
		} else {
			boardMono.InitBoard (0, null);
			blockList.GetComponent<BlockList> ().RandomBlocks (null);
		}

		// The rule message runs from time 0 and returns 2.5, the moment its exit slide ends. The
		// begin message then starts at 2.5, and ices appear at 3.0. Play resumes when the begin
		// message finishes sliding out.
		if (gameMode == GameMode.DailyMode) {
			gameState = GameState.Pause;
			scoreboard.SetActive (false);
			canvasTime.SetActive (true);

			GameObject canvasDailyModeInstance = Instantiate (messageDailyModeRulePrefab);
			float delayTime = ShowMessageDailyMode(canvasDailyModeInstance, 0, "DestroyMessage");

			GameObject canvasDailyModeInstance2 = Instantiate (messageDailyModeBeginPrefab);
			ShowMessageDailyMode(canvasDailyModeInstance2, delayTime, "StartGameDailyMode");

			boardMono.RandomIces (delayTime + 0.5f);
		}

		// The key joins the mode number and the isHex bool; for example, Bomb on a square board
		// gives "ShowTutorial2False". A stored 1 means show once, after which it is set to 0.
		// Classic and DailyMode consume the flag without showing a tutorial.
		string keyShowTutorial = "ShowTutorial" + (int)gameMode + gameData.isHex;
		if (PlayerPrefs.GetInt (keyShowTutorial) == 1) {
			if (gameMode == GameMode.DoubleCross) {
				ButtonTurorialDoubleCross ();
			} else if (gameMode != GameMode.Classic && gameMode != GameMode.DailyMode) {
				Instantiate (GlobalServices.shareInstance.canvasTutorialPrefab);
			}
			PlayerPrefs.SetInt (keyShowTutorial, 0);
		}

		FirebaseAnalytics.SetCurrentScreen ("Game", string.Empty);
		GlobalServices.shareInstance.LogPlayOneGame (gameData.isHex, gameMode);
	}

	/// <summary>
	/// Reached through iTween's oncomplete by name, with the message object passed as the
	/// parameter.
	/// </summary>
	private void StartGameDailyMode (GameObject messageObject) {
		gameState = GameState.Playing;
		Destroy (messageObject);
	}

	/// <summary>
	/// Places the message off the left edge, half of the camera width plus half of the message
	/// width from its start, and slides it to the world origin in 0.5 s after delayTime. It holds
	/// for 1 s, then slides off to the right in 0.5 s and calls the callback by name with the
	/// message. The return value is the time when the exit ends, delayTime + 2.5.
	/// </summary>
	private float ShowMessageDailyMode(GameObject messageObject, float delayTime, string callback) {
		if (callback == null) {
			callback = "DestroyMessage";
		}
		Bounds cameraBounds = Utilities.OrthographicBounds ();
		RectTransform rt = messageObject.GetComponent<RectTransform> ();
		Vector3 pos = messageObject.transform.position;
		Vector3 endPos = pos;
		endPos.x += (cameraBounds.size.x + rt.rect.size.x) / 2;
		pos.x -= (cameraBounds.size.x + rt.rect.size.x) / 2;
		messageObject.transform.position = pos;
		iTween.MoveTo (messageObject, iTween.Hash ("position", Vector3.zero, "time", 0.5f, 
			"delay", delayTime, "easeType", iTween.EaseType.easeOutBack));
		iTween.MoveTo (messageObject, iTween.Hash ("position", endPos, "time", 0.5f, "delay", delayTime + 1f + 0.5f,
			"easeType", iTween.EaseType.easeInBack, "oncompletetarget", gameObject, "oncomplete", callback, "oncompleteparams", messageObject));

		return delayTime + 1f + 0.5f + 0.5f;
	}

	/// <summary>
	/// Waits delayTime, then drops the message in from above the screen to the origin and plays the
	/// win or out-of-moves sound as the slide starts. On completion the matching Delay method opens
	/// the result panel 1 s later.
	/// </summary>
	IEnumerator ShowMessageGameOver(GameObject messagePrefab, bool isWin, float delayTime) {
		yield return new WaitForSeconds (delayTime);
		GameObject messageObject = Instantiate (messagePrefab);
		string callbackFunc = isWin ? "ShowPanelDailyModeWonDelay" : "ShowPanelDailyModeGameOverDelay";

		Bounds cameraBounds = Utilities.OrthographicBounds ();
		RectTransform rt = messageObject.GetComponent<RectTransform> ();
		Vector3 pos = messageObject.transform.position;
		pos.y += (cameraBounds.size.y + rt.rect.size.y) / 2;
		messageObject.transform.position = pos;
		iTween.MoveTo (messageObject, iTween.Hash ("position", Vector3.zero, "time", 0.5f, 
			"oncompletetarget", gameObject, "oncomplete", callbackFunc, "oncompleteparams", messageObject));
		if (isWin) {
			AudioManager.PlaySound (AudioManager.Instance ().iceClearedAll);
		} else {
			AudioManager.PlaySound (AudioManager.Instance ().outOfMove);
		}
	}

	private void DestroyMessage(GameObject messageObject) {
		Destroy (messageObject);
	}

	/// <summary>
	/// Called when the win message lands; the won panel opens after a further 1 s.
	/// </summary>
	private void ShowPanelDailyModeWonDelay(GameObject messageObject) {
		Invoke ("ShowPanelDailyModeWon", 1f);
	}

	private void ShowPanelDailyModeWon() {
		GameObject panelData = Resources.Load<GameObject> ("Prefab/CanvasGameOverDailyModeWon");
		Instantiate (panelData);
	}

	/// <summary>
	/// Called when the time-up or no-moves message lands; the daily game-over panel opens after a
	/// further 1 s.
	/// </summary>
	private void ShowPanelDailyModeGameOverDelay(GameObject messageObject) {
		Invoke ("ShowPanelDailyModeGameOver", 1f);
	}

	private void ShowPanelDailyModeGameOver() {
		GameObject panelData = Resources.Load<GameObject> ("Prefab/CanvasGameOverDailyMode");
		Instantiate (panelData);  
	}

	void Layout()
	{

	}

	/// <summary>
	/// Persists the snapshot built by GameProgress1010.GetGameProgressBlockListOnly from this
	/// controller.
	/// </summary>
	public void SaveBlockList()
	{
		GameProgress1010 currentGameProgress = GameProgress1010.GetGameProgressBlockListOnly (this);
		ProgressData.SaveGameProgress1010 (currentGameProgress);
	}

	public void ShowCanvasBuyMagicHat()
	{
		Instantiate (canvasMagicHatShopPrefab);
		FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "square_click_magic_hats_menu");
	}

	/// <summary>
	/// Adds 3 hats to the shared game data and refreshes the label; nothing is saved here.
	/// </summary>
	public void BuyMagicHat()
	{
		gameData.numMagicHat += 3;
		UpdateNumMagicHatText ();
	}

	/// <summary>
	/// Clears saved progress first so that a reload does not resume the old game. It resets both
	/// effect flags so that Update is not left blocked by an animation from the previous game, and
	/// resets the cell index so the first drag re-checks validity.
	/// </summary>
	public void RestartGame()
	{
		isRunningEffect = false;
		isRunningAddMagicHatEffect = false;
		ProgressData.SaveGameProgress1010 (null);
		currentNumHatAdded = 0;
		pointsScored = 0;
		scoreReached100000 = false;
		currentTopLeftIndex = Vector3.one * -1;
		UpdateNumMagicHatText ();
		UpdatePointsScoredText (false);
		UpdateBestScoreText ();
		bombCanvas.gameObject.SetActive(true);
		boardMono.Reset ();
		blockList.GetComponent<BlockList> ().Reset ();
		gameState = GameState.Playing;
		GlobalServices.shareInstance.LogPlayOneGame (gameData.isHex, gameMode);
	}

	/// <summary>
	/// Ignored while a block is held, so that a drag is never left half-finished under the pause
	/// canvas.
	/// </summary>
	public void PauseGame()
	{
		if (!gameObjectToDrag) {
			gameState = GameState.Pause;
			Instantiate (canvasPausePrefab);
			FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "square_click_pause");
		}
	}

	private void UpdateNumMagicHatText()
	{
		textNumMagicHat.text = gameData.numMagicHat.ToString ();
	}

	private void UpdatePointsScoredText(bool animation)
	{
		UpdatePointsScoredTextNormal (animation);
	}

	/// <summary>
	/// The animated path counts up from lastPointsScored to pointsScored over pointsAnimDuration;
	/// SelectDragBlock sets both before calling this.
	/// </summary>
	private void UpdatePointsScoredTextNormal(bool animation)
	{
		if (animation) {
			StartCoroutine (Utilities.CoroutineIncreasePoint (textPointsScored, pointsAnimDuration, lastPointsScored, pointsScored));
		} else {
			textPointsScored.text = pointsScored.ToString (VersionConfig.FORMAT_NUMBER);
		}
	}

	private void UpdateBestScoreText()
	{
		int bestScore = GetBestScore ();
		textBestScore.text = bestScore.ToString (VersionConfig.FORMAT_NUMBER);
	}

	/// <summary>
	/// DoubleCross keeps a single best score. The other modes index their array by bestScoreIndex,
	/// and Classic and DailyMode share bestScored.
	/// </summary>
	public virtual int GetBestScore()
	{
		int bestScore;
		if (gameMode == GameMode.Hard) {
			bestScore = gameData.bestScoredHard [bestScoreIndex];
		} else if (gameMode == GameMode.CanRotate) {
			bestScore = gameData.bestScoredRotate [bestScoreIndex];
		} else if (gameMode == GameMode.Bomb) {
			bestScore = gameData.bestScoredBomb [bestScoreIndex];
		} else if (gameMode == GameMode.DoubleCross) {
			bestScore = gameData.bestScoredDoubleCross;
		} else {
			bestScore = gameData.bestScored [bestScoreIndex];
		}
		return bestScore;
	}

	/// <summary>
	/// Tries the continue options in order: a hat if one is owned, then a rewarded video if one is
	/// loaded. With neither, the game ends and an ad is requested for later.
	/// </summary>
	public void NoMovesAndAskToContinue()
	{
		if (gameData.numMagicHat > 0) {
			Instantiate (canvasGameOverUseHatPrefab);
		} else {
			if (GoogleMobileAdsDemoScript.instance.IsRewardAdsLoaded ()) {
				Instantiate (canvasGameOverWatchVideoPrefab);
			} else {
				GameOver (false);
				GoogleMobileAdsDemoScript.instance.RequestRewardAds ();
			}
		}
	}

	/// <summary>
	/// In daily mode, bombExploded means the time ran out (Update passes true on expiry). That path
	/// shows only the message and panel, with no best-score, leaderboard or cloud update. The other
	/// modes clear saved progress, raise the mode's best score, report to the leaderboard and show
	/// the game-over canvas.
	/// </summary>
	public void GameOver(bool bombExploded)
	{
		gameState = GameState.GameOver;

		if (gameMode == GameMode.DailyMode) {
			CanvasGameOverDailyMode.isTimeUp = bombExploded;
			GameObject canvasPrefab = bombExploded ? messageDailyModeTimeUpPrefab : messageDailyModeNoMovesPrefab;
			StartCoroutine (ShowMessageGameOver(canvasPrefab, false, 0f));
		} else {
			ProgressData.SaveGameProgress1010 (null);
			string keyLeaderboard = "";
			// Hex boards hand the best-score update to GameControllerHex.SaveBestScore, which
			// returns the leaderboard key to report to.
			if (gameData.isHex) {
				keyLeaderboard = GameControllerHex.SaveBestScore (gameData, pointsScored);
			} else if (gameMode == GameMode.CanRotate) {
				if (pointsScored > gameData.bestScoredRotate [bestScoreIndex]) {
					gameData.bestScoredRotate [bestScoreIndex] = pointsScored;
				}
                keyLeaderboard = VersionConfig.KEYS_LEADERBOARD_1010_ROTATE[bestScoreIndex];
			} else if (gameMode == GameMode.Hard) {
				if (pointsScored > gameData.bestScoredHard [bestScoreIndex]) {
					gameData.bestScoredHard [bestScoreIndex] = pointsScored;
				}
                keyLeaderboard = VersionConfig.KEYS_LEADERBOARD_1010_HARD[bestScoreIndex];
			} else if (gameMode == GameMode.Bomb) {
				if (pointsScored > gameData.bestScoredBomb [bestScoreIndex]) {
					gameData.bestScoredBomb [bestScoreIndex] = pointsScored;
				}
                keyLeaderboard = VersionConfig.KEYS_LEADERBOARD_1010_BOMB[bestScoreIndex];
			} else if (gameMode == GameMode.DoubleCross) {
				if (pointsScored > gameData.bestScoredDoubleCross) {
					gameData.bestScoredDoubleCross = pointsScored;
				}
				keyLeaderboard = VersionConfig.KEYS_LEADERBOARD_1010_DOUBLE_CROSS;
			} else {
				if (pointsScored > gameData.bestScored [bestScoreIndex]) {
					gameData.bestScored [bestScoreIndex] = pointsScored;
				}
                keyLeaderboard = VersionConfig.KEYS_LEADERBOARD_1010_CLASSIC[bestScoreIndex];
			}

			// The score is reported only when the platform user is signed in; a failed report is
			// silently ignored.
			if (Social.localUser.authenticated) {
                Social.ReportScore (pointsScored, keyLeaderboard, (bool success) => {
                    if (success)
                    {
                        Debug.Log("Success");
                    }
                });
			}
			canvasGameOver = Instantiate (canvasGameOverPrefab);
			CanvasGameOver canvasGameOverMono =	canvasGameOver.GetComponent<CanvasGameOver>();
			// The explosion flag reaches the canvas only in Bomb mode.
			canvasGameOverMono.isBombExplode = (gameMode == GameMode.Bomb) && bombExploded;

			GlobalServices.shareInstance.LogFinishOneGame (gameData.isHex, gameMode);

			GPG_CloudSaveSystem.Instance.SaveToCloud ();

			// The loop is inclusive, so a player in layer 2 logs events for layers 0, 1 and 2.
			int scoresLayer = GlobalServices.shareInstance.GetScoresLayer (gameData.isHex, gameMode, pointsScored);
			for (int i = 0; i <= scoresLayer; i++) {
				FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "game_over_at_top_" + i);
			}
		}
	}

	public void ChangeToNextSkin()
	{
		ThemeModeController.ToNextSkin ();
		UpdateSkin ();
	}

	/// <summary>
	/// Pushes the current skin to both the board and the block list.
	/// </summary>
	public void UpdateSkin()
	{
		boardMono.UpdateSkin ();
		blockList.GetComponent<BlockList> ().UpdateSkin ();
	}

	/// <summary>
	/// Steps run in a fixed order: the state gate, the daily countdown, the effect gate, the hint
	/// timer, then touch handling. Because the countdown comes before the effect gate, it keeps
	/// running during hat and bonus animations.
	/// </summary>
	void Update()
	{
		if(gameState == GameState.GameOver || gameState == GameState.Pause)
			return;

		if (gameMode == GameMode.DailyMode) {
			timeCountdown -= Time.deltaTime;
			int seconds = Mathf.RoundToInt(timeCountdown);
			if (timeCountdown > 0) {
				// For example, 75.4 s rounds to 75 and displays as "01:15".
				textTime.text = (seconds / 60).ToString().PadLeft(2, '0') + ":" + (seconds % 60).ToString().PadLeft(2, '0');
				// Rounding means 10 matches while timeCountdown is in [9.5, 10.5). The value then
				// drops to 9, so one tick plays per second over the last ten seconds.
				if (Mathf.RoundToInt(timeCountdown) == tenCountdown) {
					tenCountdown--;
					AudioManager.PlaySound (AudioManager.Instance ().clockCountDown);
				}
			} else {
				GameOver(true);
				return;
			}
		}
		if (isRunningEffect || isRunningAddMagicHatEffect)
			return;
		// After 10 idle seconds the board is asked for a placeable block, and that block animates.
		// isShowHint is set even when none is found, so the board is not re-queried every frame
		// until DisableBlockHint resets it.
		if (!draggingMode && !isShowHint) { // no block hint and no drag => show hint
			hintTime += Time.deltaTime;
			if (hintTime >= 10)
			{
				if (!blockHint)
				{
					blockHint = boardMono.CheckGameOver();
				}
				if (blockHint)
				{
					blockHintScale = blockHint.transform.localScale;
					blockHint.GetComponent<Block>().RunHintAnimation(blockHintScale);
				}
				isShowHint = true;
			}
		}
		// Multi-touch is ignored entirely; only a single finger drives drags.
		if (Input.touches.Length > 1)
			return;
		foreach (Touch touch in Input.touches)
		{
			v3touch = touch.position;
			switch (touch.phase)
			{
			case TouchPhase.Began:
				TouchBegan();
				break;
			case TouchPhase.Moved:
				TouchMoved();
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				TouchEnded();
				break;
			}
		}
	}

	/// <summary>
	/// Any collider hit is stored in gameObjectToDrag, but only a Block starts a drag. The move and
	/// end handlers check for Block again.
	/// </summary>
	private void TouchBegan()
	{
		Ray ray = Camera.main.ScreenPointToRay(v3touch);
		if (Physics.Raycast(ray, out hit))
		{
			gameObjectToDrag = hit.collider.gameObject;
			if (gameObjectToDrag.GetComponent<Block>())
			{
				iTween.Stop(gameObjectToDrag);
				DisableBlockHint();
				localScaleOriginal = gameObjectToDrag.transform.localScale;
				localPosOriginal = gameObjectToDrag.GetComponent<Block>().posInBlockList;
				dragObjectOriginal = gameObjectToDrag.transform.position;
				gameObjectToDrag.GetComponent<Block>().SetChildDragState();
				touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(v3touch.x, v3touch.y));
				// Keeps the grab point fixed relative to the block, so it does not jump to centre
				// on the finger.
				offset = touchWorldPos - dragObjectOriginal;
				draggingMode = true;
				// The lift is three quarters of the block height, with a minimum of 1. A block 2
				// high is lifted 1.5, and a block 1 high is lifted 1.
				deltaVector = new Vector3(0, Mathf.Max(gameObjectToDrag.GetComponent<Block>().blockHeight * 0.75f, 1f), 0);
				dragToPoint = gameObjectToDrag.transform.position + deltaVector;
				gameObjectToDrag.transform.localScale = Vector3.one * 0.9f;
				gameObjectToDrag.transform.position = dragToPoint;
			}
		}
	}

	/// <summary>
	/// Moves the block with the finger and feeds the board its grid position. The new Vector3(x, y)
	/// sets z to 0.
	/// </summary>
	private void TouchMoved()
	{
		if (gameObjectToDrag)
		{
			Block block = gameObjectToDrag.GetComponent<Block>();
			if (block != null)
			{
				if (draggingMode)
				{
					touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(v3touch.x, v3touch.y));
					v3Target = touchWorldPos - offset;
					gameObjectToDrag.transform.position = new Vector3(v3Target.x, v3Target.y) + deltaVector;

					block.topLeftIndex = boardMono.GetTopLeftIndexOfBlock(gameObjectToDrag);
					// Validity and clear highlights are recomputed only when the top-left cell
					// changes, not every frame.
					if (currentTopLeftIndex.x != block.topLeftIndex.x || currentTopLeftIndex.y != block.topLeftIndex.y) {
						canFill = boardMono.CheckBlockIsValid (gameObjectToDrag, true);
						if (gameMode == GameMode.DoubleCross) {
							if (canFill) {
								boardMono.CheckBlockFillAnyRows2 (gameObjectToDrag, out rowsBlock);
								boardMono.CheckBlockFillAnyColumns2 (gameObjectToDrag, out colsBlock);
								boardMono.HighlightRowsAndColsCanClear (rowsBlock, colsBlock);
							} else {
								boardMono.HideAllCanClearHighlights ();
							}
						}
					}
					currentTopLeftIndex = block.topLeftIndex;

					if (magicHat)
					{
						if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position))
						{
							// insideMagicHat makes the shrink and wand-tilt tweens start once on
							// entering the hat area and reverse once on leaving, instead of
							// restarting every frame.
							if (!insideMagicHat)
							{
								Debug.Log("Scale down");
								insideMagicHat = true;
								iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.5f, 0.2f);
								iTween.RotateTo(magicWandParent, new Vector3(0, 0, 25), 0.5f);
							}
						}
						else if (insideMagicHat)
						{
							Debug.Log("Scale up");
							iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.9f, 1f);
							iTween.RotateTo(magicWandParent, new Vector3(0, 0, 0), 0.5f);
							insideMagicHat = false;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The hat area is checked before board placement. With no hats left, the block returns to its
	/// slot and the shop opens. A valid cell places the block and scores it; otherwise the block
	/// snaps back and CheckGameOver runs. The drag state is always cleared afterwards.
	/// </summary>
	private void TouchEnded()
	{
		if (gameObjectToDrag && gameObjectToDrag.GetComponent<Block>() != null)
		{
			if (magicHat) {
				if (hatBounds.GetComponent<BoxCollider2D> ().bounds.Contains (gameObjectToDrag.transform.position)) {
					if (gameData.numMagicHat > 0) {
						UsingMagicHat (gameObjectToDrag);
					} else {
						gameObjectToDrag.transform.localScale = localScaleOriginal;
						iTween.MoveTo (gameObjectToDrag, localPosOriginal, 0.2f);
						ShowCanvasBuyMagicHat ();
					}
				} else if (canFill) {
					iTween.ScaleTo (gameObjectToDrag, Vector3.one, 0.3f);
					boardMono.PlaceSelectedBlockInPosition (gameObjectToDrag);
					selectedBlock = gameObjectToDrag;
					SelectDragBlock ();
				} else {
					AudioManager.PlaySound (AudioManager.Instance ().returned);
					iTween.Stop (gameObjectToDrag);
					gameObjectToDrag.GetComponent<Block>().SetChildNormalState();
					gameObjectToDrag.transform.localScale = localScaleOriginal;
					gameObjectToDrag.transform.position = localPosOriginal;
					HideAllCanClearHighlights ();
					CheckGameOver ();
				}
			} else {
				if (canFill) {
					iTween.ScaleTo(gameObjectToDrag, Vector3.one, 0.3f);
					boardMono.PlaceSelectedBlockInPosition (gameObjectToDrag);
					selectedBlock = gameObjectToDrag;
					SelectDragBlock ();
				} else {
					AudioManager.PlaySound (AudioManager.Instance ().returned);
					iTween.Stop (gameObjectToDrag);
					gameObjectToDrag.GetComponent<Block>().SetChildNormalState();
					gameObjectToDrag.transform.localScale = localScaleOriginal;
					gameObjectToDrag.transform.position = localPosOriginal;
					HideAllCanClearHighlights ();
					CheckGameOver ();
				}
			}

			// Resetting these makes the next drag start with no stale validity, hat state or cell
			// index.
			canFill = false;
			insideMagicHat = false;
			gameObjectToDrag = null;
			currentTopLeftIndex = Vector3.one * -1;
			if (magicWandParent) {
				iTween.RotateTo (magicWandParent, new Vector3 (0, 0, 0), 0.5f);
			}
			draggingMode = false;
		}
	}

	/// <summary>
	/// Flies the biggest block in the list to the hat over 1 s; iTween then calls UsingMagicHat
	/// with that block.
	/// </summary>
	public void AutoUseOneMagicHat()
	{
		BlockList blockListMono = blockList.GetComponent<BlockList> ();
		GameObject blockObj = blockListMono.GetBiggestBlockObj ();
		iTween.MoveTo (blockObj, iTween.Hash ("position", magicHat.transform.position, 
			"time", 1f, "oncomplete", "UsingMagicHat", "oncompletetarget", gameObject, "oncompleteparams", blockObj));
		iTween.RotateTo(magicWandParent, new Vector3(0, 0, 25), 0.5f);
	}

	/// <summary>
	/// Spends one hat, clamped at 0, and swaps the block for a small one through BlockList. It then
	/// saves both local progress and the cloud copy, so the hat count and block list stay in step.
	/// </summary>
	private void UsingMagicHat(GameObject blockObj)
	{
		AudioManager.PlaySound (AudioManager.Instance ().newMagicHat);
		gameData.numMagicHat--;
		if (gameData.numMagicHat < 0) {
			gameData.numMagicHat = 0;
		}
		UpdateNumMagicHatText ();
		particleMagicHatApply.GetComponent<ParticleSystem> ().Play ();
		blockList.GetComponent<BlockList> ().ReplaceBlockWithSmallBlock (blockObj);

		GameProgress1010 currentGameProgress = GameProgress1010.GetGameProgress (this);
		ProgressData.SaveGameProgress1010 (currentGameProgress);

		GPG_CloudSaveSystem.Instance.SaveToCloud ();

		if (magicWandParent) {
			iTween.RotateTo (magicWandParent, new Vector3 (0, 0, 0), 0.5f);
		}
	}

	/// <summary>
	/// SetSelectedBlock returns the placement points and, through out, the number of rows and
	/// columns cleared. Lines are un-highlighted 0.3 s before Board.waitTime. A full board clear,
	/// outside DailyMode and DoubleCross, adds 1000 bonus points and pushes any hat popup back by 2
	/// s. Daily mode awards no score.
	/// </summary>
	private void SelectDragBlock()
	{
		int numberRowAndCollum = 0;
		int pointPlus = boardMono.SetSelectedBlock (selectedBlock, out numberRowAndCollum );

		lastPointsScored = pointsScored;
		float delayTime = 0;
		int bonusPoints = 0;
		if (numberRowAndCollum > 0) {
			Invoke ("HideAllCanClearHighlights", Board.waitTime - 0.3f);
			if(gameMode != GameMode.DailyMode && gameMode != GameMode.DoubleCross && boardMono.CheckIsAllCleared()) {
				StartCoroutine(RunAnimationAddBonusPoints(0.5f));
				delayTime += 2;
				bonusPoints = 1000;
			}
		}
		// The drop sound is skipped only when WOOD_FALL is on and lines were cleared.
		if (!VersionConfig.WOOD_FALL || numberRowAndCollum <= 0) {
			AudioManager.PlaySound (AudioManager.Instance ().drop);
		}

		if (gameMode != GameMode.DailyMode) {
			pointsScored += pointPlus;

			textPointsAdd.text = "+" + pointPlus;
			textPointsAdd.gameObject.SetActive (true);
			textPointsAdd.transform.position = Camera.main.WorldToScreenPoint (selectedBlock.transform.position);
			iTween.MoveBy (textPointsAdd.gameObject, iTween.Hash ("amount", new Vector3 (0, 100f, 0), "time", 0.3f, 
				"easeType", iTween.EaseType.easeOutExpo));
			iTween.MoveBy (textPointsAdd.gameObject, iTween.Hash ("amount", new Vector3 (0, -100f, 0), "delay", 0.3f, "time", 0.4f, 
				"easeType", iTween.EaseType.easeOutBack, "onComplete", "HideTextPoint", "onCompleteTarget", gameObject));
			// The bonus is added after the "+N" label text is set, so the floating label shows
			// only the placement points.
			pointsScored += bonusPoints;
			pointsAnimDuration = 0.5f;
			UpdatePointsScoredText (true);
		}
		if (magicHat) {
			// For example, going from 1900 to 2050 points makes numHat 2 against 1 already
			// counted, so one hat is queued, popping up after 0.5 s, or 2.5 s after a full clear.
			int numHat = pointsScored / 1000;
			if (numHat > 0 && numHat > currentNumHatAdded) {
				int numHatAdd = numHat - currentNumHatAdded;
				currentNumHatAdded = numHat;
				StartCoroutine (RunAnimationAddMagicHat (numHatAdd, delayTime + 0.5f));
			}
		}

		if (VersionConfig.DAILY_MODE && gameMode != GameMode.DoubleCross && pointsScored >= 1100) {
			DailyModeButton.UnlockDailyMode ();
		}

		// The block is removed before the snapshot is taken, so saved progress no longer lists the
		// placed block.
		blockList.GetComponent<BlockList>().RemoveBlock(selectedBlock);

		CheckDoubleCrossDots ();

		GameProgress1010 currentGameProgress = GameProgress1010.GetGameProgress (this);
		ProgressData.SaveGameProgress1010 (currentGameProgress);

		CheckGameOver();
	}

	/// <summary>
	/// Does anything only while Playing. In daily mode, having no ice tiles left is a win.
	/// Otherwise the board's CheckGameOver returns a placeable block, which also refreshes the
	/// hint, or null. Null in DoubleCross ends the game, and in other modes offers a continue.
	/// </summary>
	private void CheckGameOver() {
		if (gameState == GameState.Playing) {
			if (gameMode == GameMode.DailyMode) {
				GameObject[] icesTile = GameObject.FindGameObjectsWithTag ("TileIce");
				if (icesTile.Length == 0) {
					gameState = GameState.GameOver;
					StartCoroutine (ShowMessageGameOver(messageDailyModeAllClearedPrefab, true, 1f));
					return;
				}
			}
			blockHint = boardMono.CheckGameOver();
			if (!blockHint)
			{
				// Game Over!
				AudioManager.PlaySound (AudioManager.Instance ().outOfMove);
				if (gameMode != GameMode.DoubleCross) {
					NoMovesAndAskToContinue ();
				} else {
					GameOver (false);
				}
			}
		}
	}

	/// <summary>
	/// Also reached by Invoke from SelectDragBlock. It nulls rowsBlock and colsBlock so that stale
	/// lines are not used by a later highlight or face removal.
	/// </summary>
	void HideAllCanClearHighlights() {
		boardMono.HideAllCanClearHighlights ();
		boardMono.RemoveSmileFacesInRowsAndCols ();
		if (gameObjectToDrag) {
			gameObjectToDrag.GetComponent<Block>().RemoveSmileFacesInRowsAndCols (rowsBlock, colsBlock);
		}
		rowsBlock = colsBlock = null;
	}

	/// <summary>
	/// For each of the tags Tile0 to Tile2, every full ten tiles in a group adds one dot to each
	/// tile in that group. A group of 23 gives 2 dots each, and a group under 10 gives none.
	/// </summary>
	void CheckDoubleCrossDots() {
		if (gameMode == GameMode.DoubleCross) {
			for (int i = 0; i < 3; i++) {
				GameObject[] tilesGroup = GameObject.FindGameObjectsWithTag ("Tile" + i);
				if (tilesGroup.Length >= 10) {
					int numDotsAdd = tilesGroup.Length / 10;
					foreach (GameObject tile in tilesGroup) {
						tile.GetComponent<Tile> ().AddDots (numDotsAdd);
					}
				}
				Debug.Log ("=== Group " + i + ": " + tilesGroup.Length);
			}
		}
	}

	void HideTextPoint () {
		textPointsAdd.gameObject.SetActive (false);
	}

	/// <summary>
	/// Restarts the idle timer and, when a hint is playing, stops it with the scale saved when it
	/// started.
	/// </summary>
	public void DisableBlockHint()
	{
		hintTime = 0;
		if (blockHint && isShowHint)
		{
			blockHint.GetComponent<Block>().StopRunHintAnimation(blockHintScale);
			isShowHint = false;
		}
	}

	/// <summary>
	/// Input is blocked from the end of the delay until DidRunAnimationAddMagicHat. The message
	/// rounds the score down to the thousand, so 2050 shows "Reached 2000". The popup pops in over
	/// 1 s, then at 1.6 s flies to the hat while shrinking for 0.5 s.
	/// </summary>
	IEnumerator RunAnimationAddMagicHat(int numHat, float delayTime)
	{
		yield return new WaitForSeconds (delayTime);
		isRunningAddMagicHatEffect = true;
		AudioManager.PlaySound (AudioManager.Instance ().collapseLevel3_2 [0]);
		GameObject panelNumHatAddPrefab = Resources.Load<GameObject> ("Prefab/PopupMagicHatAdd");
		panelNumHatAdd = Instantiate (panelNumHatAddPrefab);
		panelNumHatAdd.gameObject.SetActive (true);
		panelNumHatAdd.transform.localScale = Vector3.one;
		MagicHatAdd panelNumHatAddMono = panelNumHatAdd.GetComponent<MagicHatAdd> ();
		panelNumHatAddMono.textNumHat.text = "+" + numHat;
		numHatAdding = numHat;
		panelNumHatAddMono.textMessage.text = "Reached " + ((pointsScored / 1000) * 1000);
		panelNumHatAdd.transform.position = Vector3.zero;
		panelNumHatAdd.transform.localScale = Vector3.zero;
		iTween.ScaleTo (panelNumHatAdd.gameObject, iTween.Hash ("scale", Vector3.one, "time", 1f, "easeType", iTween.EaseType.easeOutElastic));
		iTween.MoveTo (panelNumHatAdd.gameObject, iTween.Hash ("position", magicHat.transform.position, "delay", 1.5f + 0.1f, "time", 0.5f, "easeType", iTween.EaseType.easeInSine,
			"onComplete", "DidRunAnimationAddMagicHat", "onCompleteTarget", gameObject));
		iTween.ScaleTo (panelNumHatAdd.gameObject, iTween.Hash ("scale", Vector3.one * 0.1f, "delay", 1.5f + 0.1f, "time", 0.5f));
	}

	/// <summary>
	/// Hats are credited only here, after the flight, and then saved to the cloud.
	/// </summary>
	private void DidRunAnimationAddMagicHat()
	{
		AudioManager.PlaySound (AudioManager.Instance().newMagicHat);
		iTween.ScaleFrom (textNumMagicHat.gameObject, iTween.Hash ("scale", new Vector3 (1.5f, 1.5f, 1.5f), "delay", 0, "time", 1.5f, "easeType", iTween.EaseType.easeOutElastic));
		Destroy (panelNumHatAdd);
		gameData.numMagicHat += numHatAdding;
		UpdateNumMagicHatText ();
		particleMagicHatApply.GetComponent<ParticleSystem> ().Play ();
		isRunningAddMagicHatEffect = false;

		GPG_CloudSaveSystem.Instance.SaveToCloud ();
	}

	/// <summary>
	/// The blocking flag is set before the 0.5 s wait, so input stops as soon as the clear is
	/// scored. The panel scales in, then shrinks at 1.6 s, and its completion clears the flag.
	/// </summary>
	IEnumerator RunAnimationAddBonusPoints(float delayTime)
	{
		isRunningAddMagicHatEffect = true;
		yield return new WaitForSeconds (delayTime);

		GameObject panelBoardClearedPrefab = Resources.Load<GameObject> ("Prefab/PopupBoardClearedBonus");
		panelBoardCleared = Instantiate(panelBoardClearedPrefab);
		iTween.ScaleFrom (panelBoardCleared.gameObject, iTween.Hash ("scale", Vector3.zero, "time", 1f, "easeType", iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (panelBoardCleared.gameObject, iTween.Hash ("scale", Vector3.zero, "delay", 1.6f, "time", 0.5f,
			"onComplete", "DidRunAnimationAddBonusPoints", "onCompleteTarget", gameObject));
	}

	private void DidRunAnimationAddBonusPoints()
	{
		isRunningAddMagicHatEffect = false;

		Destroy (panelBoardCleared);
	}

	/// <summary>
	/// Refreshes the hint block from the board's current state.
	/// </summary>
	public void UpdateBlockHint()
	{
		blockHint = boardMono.CheckGameOver();
	}

	private void OnApplicationQuit()
	{
	}

	/// <summary>
	/// On resume (pauseStatus false), any drag in progress is abandoned. The block snaps back to
	/// its slot and the drag state is cleared, so the next touch starts a new drag.
	/// </summary>
	void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus) {
		}
		else {
			if (draggingMode && gameObjectToDrag) {
				iTween.Stop (gameObjectToDrag);
				gameObjectToDrag.transform.localScale = localScaleOriginal;
				gameObjectToDrag.transform.position = localPosOriginal;
				draggingMode = false;
				canFill = false;
				gameObjectToDrag = null;
				currentTopLeftIndex = Vector3.one * -1;
			}
		}
	}

	void OnDestroy()
	{
		// Drops the static reference when the scene's controller is destroyed.
		sharedGameController = null;
	}

	/// <summary>
	/// Called from Start on the first DoubleCross game and public for other callers.
	/// </summary>
	public void ButtonTurorialDoubleCross() {
		Instantiate (canvasTutorialDoubleCrossPrefab);
	}
}
