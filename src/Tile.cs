///////////////////////////////////////////////////////////////////////////////
// Tile.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Board cell sprite. It can carry a bomb whose count drops once per "DecreaseBombCount" broadcast
/// from NotificationCenter, a smile-face overlay, and up to three dot markers. When the count
/// reaches zero, the game ends and the board explodes.
/// </summary>
public class Tile : MonoBehaviour
{
	public Color color;
	public SmileFace smileFace;
	public GameObject smileFacePrefab;
	public int shapeIndex;
	public bool isSelected;
	public bool isHaveBomb;
	public int bombCount;
	public bool isRemoved;
	Text textBomb;
	GameObject bombObject;

	public int myNumDots = 0;
	GameObject tileDots;

	/// <summary>
	/// Assigned in Start; AddSmileFace and UpdateSortingOrder use it, so Start must have run first.
	/// </summary>
	SpriteRenderer sp;

	// Use this for initialization
	void Start () 
	{
		sp = GetComponent<SpriteRenderer>();
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void SetHaveBomb()
	{
		// The parameterless form starts a bomb at 9 with sound and rotation.
		SetHaveBomb (9, true);
	}

	public void SetHaveBomb(int bombCountVal, bool effect)
	{
		// A count of zero means no bomb, and the tile is left unchanged.
		if (bombCountVal == 0)
			return;

		isHaveBomb = true;
		bombCount = bombCountVal;

		// Hides the tile's own sprite; the bomb prefab, parented to this tile, draws in its place.
		GetComponent<SpriteRenderer> ().enabled = false;

		bombObject = Instantiate (GameController.sharedGameController.bombPrefab);
		GameObject bombEffect = bombObject.transform.Find("Bomb").gameObject;

		bombObject.transform.parent = transform;
		bombObject.transform.localScale = Vector3.one;
		bombObject.transform.localPosition = new Vector3 (0, 0f);

		textBomb = bombObject.transform.Find ("Canvas").GetChild (0).GetComponent<Text> ();
		textBomb.text = bombCount.ToString ();

		if (effect) {
			AudioManager.PlaySound (AudioManager.Instance ().bombOpen);
			// With effect, a sound plays and the bomb rotates to zero over 2 s; without it, the
			// bomb is turned -90 degrees about Y.
			iTween.RotateTo (bombObject, new Vector3 (0f, 0f), 2f);
		} else {
			bombObject.transform.Rotate (new Vector3 (0, -90f, 0f));
		}

		// Counts of 3 or less start in the red warning state; the decrement path turns it on when
		// the count reaches exactly 3.
		if (bombCount <= 3) {
			textBomb.color = Color.red;
			GameObject warning = bombObject.transform.Find("BombWarning").gameObject;
			warning.SetActive (true);
		}

		// From here on, each broadcast lowers the count by one through DecreaseBombCount.
		NotificationCenter.DefaultCenter.AddObserver (this, "DecreaseBombCount");
	}

	public void AddSmileFace()
	{
		if (smileFace == null) {
			GameObject obj = Instantiate (smileFacePrefab);
			smileFace = obj.GetComponent<SmileFace> ();

			SpriteRenderer sr = smileFace.GetComponent<SpriteRenderer> ();
			// The face uses the tile's sorting layer, one order above it, so it draws on top.
			sr.sortingLayerName = sp.sortingLayerName;
			sr.sortingOrder = sp.sortingOrder + 1;

			smileFace.transform.SetParent (this.transform);
			smileFace.transform.localPosition = Vector3.zero;
		}

		smileFace.StartAnimate ();
		smileFace.gameObject.SetActive (true);
	}

	public void RemoveSmileFace()
	{
		if (smileFace) {
			smileFace.StopAnimate ();
			smileFace.gameObject.SetActive (false);
		}
	}

	public void UpdateSortingOrder(int order)
	{
		// The smile face is kept one order above the tile's new order.
		sp.sortingOrder = order;
		if (smileFace) {
			SpriteRenderer sr = smileFace.GetComponent<SpriteRenderer> ();
			sr.sortingOrder = sp.sortingOrder + 1;
		}
	}

	public void SetRemoved()
	{
		isRemoved = true;
	}

	public void DecreaseBombCount()
	{
		// Removed tiles stay subscribed until they are destroyed, but ignore broadcasts.
		if (isRemoved)
			return;

		bombCount--;
		textBomb.text = bombCount.ToString ();
		// Example: starting at 9, the sixth broadcast brings it to 3 and turns it red. Three more
		// bring it to 0, which sets GameOver and calls Board.Explose. Only reaching exactly 0
		// triggers this.
		if (bombCount == 3) {
			textBomb.color = Color.red;
			GameObject warning = bombObject.transform.Find ("BombWarning").gameObject;
			warning.SetActive (true);
		} else if (bombCount == 0) {
			GameController.gameState = GameController.GameState.GameOver;
			GameObject warning = bombObject.transform.Find("BombWarning").gameObject;
			warning.GetComponent<Animator>().SetBool("isExploded", true);

			GameController.sharedGameController.board.GetComponent<Board> ().Explose ();
		}
	}

	void OnDestroy()
	{
		// Unsubscribes only when a bomb was set, and skips this when DefaultCenter is null.
		if(isHaveBomb && NotificationCenter.DefaultCenter != null)
			NotificationCenter.DefaultCenter.RemoveObserver (this, "DecreaseBombCount");
	}

	public void UpdateSkinDots()
	{
		if (tileDots == null)
			return;

		// Expects the TileDots object to have at least three children.
		for (int i = 0; i < 3; i++) {
			GameObject dot = tileDots.transform.GetChild (i).gameObject;
			if (dot != null) {
				UpdateSkinDot (dot);
			}
		}
	}

	void UpdateSkinDot(GameObject dot)
	{
		// Dots are recoloured only when CHANGE_SKIN is on: white in day mode, black otherwise.
		if (VersionConfig.CHANGE_SKIN) {
			if (ThemeModeController.IsDayMode ()) {
				dot.GetComponent<SpriteRenderer> ().color = Color.white;
			} else {
				dot.GetComponent<SpriteRenderer> ().color = Color.black;
			}
		}
	}

	public void AddDots(int numDots)
	{
		// Zero returns before the TileDots prefab is loaded or created.
		if (numDots == 0)
			return;

		if (tileDots == null) {
			GameObject prefab = Resources.Load<GameObject> ("Prefab/TileDots");
			tileDots = Instantiate (prefab);
			tileDots.transform.SetParent (this.gameObject.transform);
			tileDots.transform.localPosition = Vector3.zero;
			tileDots.transform.localScale = Vector3.one;
		}

		// The count only grows: a lower or equal value changes nothing, e.g. 2 then 1 stays at 2.
		// The first numDots children are activated, so numDots cannot exceed the prefab's child
		// count.
		if (numDots > myNumDots) {
			myNumDots = numDots;
			for (int i = 0; i < numDots; i++) {
				GameObject dot = tileDots.transform.GetChild (i).gameObject;
				UpdateSkinDot (dot);

				dot.SetActive (true);
			}
//			scale up && scale down
			if(!isRemoved) {
				// Pulses to 105% of the board tile scale for 0.1 s and back after 0.1 s; removed
				// tiles are not pulsed.
				Vector3 scale = Vector3.one * Board.tileScale;
				iTween.ScaleTo(this.gameObject, iTween.Hash("scale", scale * 1.05f, "time", 0.1f));
				iTween.ScaleTo(this.gameObject, iTween.Hash("scale", scale, "delay", 0.1f, "time", 0.1f));
			}
		}
	}
}
