using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Puzzle.Spawn;

/// <summary>
/// The playing field: background cells, placed tiles, line clears, bombs and ice. A square board
/// of matrixWidth x matrixHeight, or, when GameData.isHex, a hexagon of radius N kept in a
/// (2N+1) x (2N+1) matrix laid out as Utilities.GetHexMatrixValue reads it (row s + N). A cell is
/// the index row * cols + col. Lines are the rows first, then the columns (hex: lines of constant
/// s, then constant q, then constant r).
/// </summary>
public class Board : MonoBehaviour
{
	public static int matrixWidth = VersionConfig.DELTA_SIZE;
	public static int matrixHeight = VersionConfig.DELTA_SIZE;
	/// <summary>
	/// Length of the clear animation in seconds.
	/// </summary>
	public static float waitTime = 0.5f;
	/// <summary>
	/// World size of one cell; InitBoard makes the board 5.4 units wide.
	/// </summary>
	public static float tileScale = 0.6f;
	/// <summary>
	/// True while the board is the hex one (set by InitBoard from GameData.isHex).
	/// </summary>
	public static bool isHex;
	public const int N = 4;
	const float HEX_H = 0.8660254f;
	/// <summary>
	/// World height of the board centre above the board object.
	/// </summary>
	const float CENTER_Y = 0.5f;
	/// <summary>
	/// Placements between two new bombs in bomb mode.
	/// </summary>
	const int BOMB_EVERY = 5;
	static readonly Color ICE = new Color (0.7f, 0.9f, 1f);
	static GameObject smileFace;

	public GameController.GameMode gameMode;
	public int bombGenerateCount;
	/// <summary>
	/// Smile face for double cross highlights; loaded from Prefab/SmileFace when not set.
	/// </summary>
	public GameObject smileFacePrefab;

	int rows, cols, placedCount;
	float y0;
	bool exploded;
	GameObject[,] tiles, bgs;
	List<int> cells = new List<int> ();
	List<List<int>> lines = new List<List<int>> ();
	List<int> highlighted = new List<int> ();
	Block lastChecked;

	GameObject At (int i)
	{
		return tiles [i / cols, i % cols];
	}

	bool Full (int i)
	{
		return tiles [i / cols, i % cols];
	}

	public void InitBoard (float y, TileData[,] saved)
	{
		y0 = y + CENTER_Y;
		isHex = GameData.GetSharedGamedata ().isHex;
		rows = isHex ? 2 * N + 1 : matrixHeight;
		cols = isHex ? 2 * N + 1 : matrixWidth;
		tileScale = 5.4f / Mathf.Max (rows, cols);
		if (!smileFacePrefab) {
			smileFacePrefab = Resources.Load<GameObject> ("Prefab/SmileFace");
		}
		smileFace = smileFacePrefab;
		tiles = new GameObject[rows, cols];
		bgs = new GameObject[rows, cols];
		if (isHex) {
			for (int q = -N; q <= N; q++) {
				for (int r = Mathf.Max (-N, -q - N); r <= Mathf.Min (N, N - q); r++) {
					Utilities.SetHexMatrixValue (bgs, N, new Hex (q, r), new GameObject ("Cell"));
				}
			}
		}
		for (int i = 0; i < rows + cols + (isHex ? cols : 0); i++) {
			lines.Add (new List<int> ());
		}
		for (int r = 0; r < rows; r++) {
			for (int c = 0; c < cols; c++) {
				if (!isHex) {
					bgs [r, c] = new GameObject ("Cell");
				} else if (!bgs [r, c]) {
					continue;
				}
				int i = r * cols + c;
				cells.Add (i);
				bgs [r, c].AddComponent<SpriteRenderer> ();
				ThemeModeController.GetTileBgrObject (bgs [r, c]);
				Put (bgs [r, c], i, 0);
				lines [r].Add (i);
				if (isHex) {
					int s = r - N, q = c - N - Mathf.Min (0, s);
					lines [rows + q + N].Add (i);
					lines [rows + cols - q - s + N].Add (i);
				} else {
					lines [rows + c].Add (i);
				}
			}
		}
		if (saved == null || saved.GetLength (0) != rows || saved.GetLength (1) != cols) {
			return;
		}
		foreach (int i in cells) {
			TileData d = saved [i / cols, i % cols];
			if (d != null && (d.shapeIndex >= 0 || d.isIce)) {
				GameObject t = NewTile (d.isIce ? 0 : d.shapeIndex, d.isIce);
				SetTile (i, t, d.colorIndex);
				if (d.bombCount > 0) {
					t.GetComponent<Tile> ().SetHaveBomb (d.bombCount, false);
				}
			}
		}
	}

	/// <summary>
	/// A new tile object with the look of colour index look, or an ice tile.
	/// </summary>
	public static GameObject NewTile (int look, bool ice)
	{
		GameObject go = new GameObject (ice ? "TileIce" : "Tile");
		go.AddComponent<SpriteRenderer> ().sortingOrder = 1;
		Tile t = go.AddComponent<Tile> ();
		t.shapeIndex = look;
		t.smileFacePrefab = smileFace;
		if (ice) {
			go.tag = "TileIce";
		}
		Skin (t);
		return go;
	}

	public static void Skin (Tile t)
	{
		ThemeModeController.GetTileObject (t.gameObject, t.shapeIndex);
		if (t.gameObject.tag == "TileIce") {
			t.GetComponent<SpriteRenderer> ().color = ICE;
		}
	}

	/// <summary>
	/// Local position of a cell offset (column, row; hex: q, s) from another cell.
	/// </summary>
	public static Vector3 OffsetPos (float a, float b)
	{
		return isHex ? new Vector3 ((a + b / 2f) * tileScale, -b * HEX_H * tileScale) : new Vector3 (a * tileScale, -b * tileScale);
	}

	Vector3 CellPos (int c, int r)
	{
		return isHex ? OffsetPos (c - N - Mathf.Min (0, r - N), r - N) + Vector3.up * y0
			: OffsetPos (c - (cols - 1) / 2f, r - (rows - 1) / 2f) + Vector3.up * y0;
	}

	void Put (GameObject go, int i, int order)
	{
		go.transform.SetParent (transform);
		go.transform.localPosition = CellPos (i % cols, i / cols);
		go.transform.localScale = Vector3.one * tileScale;
		go.GetComponent<SpriteRenderer> ().sortingOrder = order;
	}

	void SetTile (int i, GameObject t, int colorIndex)
	{
		Put (t, i, 1);
		tiles [i / cols, i % cols] = t;
		if (gameMode == GameController.GameMode.DoubleCross) {
			t.tag = "Tile" + colorIndex;
		}
	}

	public void Reset ()
	{
		CancelInvoke ();
		foreach (int i in cells) {
			if (Full (i)) {
				Destroy (At (i));
				tiles [i / cols, i % cols] = null;
			}
		}
		bombGenerateCount = 0;
		exploded = false;
		highlighted.Clear ();
	}

	public void UpdateSkin ()
	{
		foreach (int i in cells) {
			ThemeModeController.GetTileBgrObject (bgs [i / cols, i % cols]);
			if (Full (i)) {
				Skin (At (i).GetComponent<Tile> ());
				At (i).GetComponent<Tile> ().UpdateSkinDots ();
			}
		}
	}

	/// <summary>
	/// The cell (column, row) nearest to the block's top-left tile; it may be off the board.
	/// </summary>
	public Vector3 GetTopLeftIndexOfBlock (GameObject block)
	{
		Vector3 p = block.GetComponent<Block> ().TopLeftWorld () - transform.position;
		float x = p.x / tileScale, y = (p.y - y0) / tileScale;
		int r = Mathf.RoundToInt (isHex ? N - y / HEX_H : (rows - 1) / 2f - y);
		int c = Mathf.RoundToInt (isHex ? x + N - Mathf.Abs (r - N) / 2f : x + (cols - 1) / 2f);
		return new Vector3 (c, r);
	}

	/// <summary>
	/// World position of the block at which its top-left tile is over cell (col, row).
	/// </summary>
	public Vector3 GetBlockPositionForTopLeft (GameObject block, int col, int row)
	{
		return transform.position + CellPos (col, row) - block.GetComponent<Block> ().TopLeftWorld () + block.transform.position;
	}

	/// <summary>
	/// The cells a shape covers with its top-left cell at (c, r), or null when one is off the board
	/// or taken.
	/// </summary>
	List<int> Cover (int shape, int c, int r)
	{
		int[] s = BlockRandomData.getSharedInstance ().shapes [shape];
		List<int> res = new List<int> ();
		for (int k = 0; k < s.Length; k += 2) {
			int cc = c + s [k], rr = r + s [k + 1];
			if (isHex) {
				cc += Mathf.Min (0, rr - N) - Mathf.Min (0, r - N);
			}
			if (rr < 0 || rr >= rows || cc < 0 || cc >= cols || !bgs [rr, cc] || tiles [rr, cc]) {
				return null;
			}
			res.Add (rr * cols + cc);
		}
		return res;
	}

	List<int> Cover (GameObject block)
	{
		Block b = block.GetComponent<Block> ();
		Vector3 tl = GetTopLeftIndexOfBlock (block);
		return Cover (b.shapeIndex, (int)tl.x, (int)tl.y);
	}

	public bool CheckBlockIsValid (GameObject block, bool highlight)
	{
		lastChecked = block.GetComponent<Block> ();
		return Cover (block) != null;
	}

	/// <summary>
	/// Moves the block's tiles onto the cells under it.
	/// </summary>
	public void PlaceSelectedBlockInPosition (GameObject block)
	{
		Block b = block.GetComponent<Block> ();
		b.topLeftIndex = GetTopLeftIndexOfBlock (block);
		List<int> cover = Cover (block);
		placedCount = 0;
		if (cover == null) {
			return;
		}
		for (int k = 0; k < cover.Count; k++) {
			iTween.Stop (b.tiles [k]);
			SetTile (cover [k], b.tiles [k], b.colorIndex);
		}
		placedCount = cover.Count;
		b.tiles.Clear ();
	}

	/// <summary>
	/// Clears every full line after a placement, counts bombs down and may add one. Returns the
	/// points: cells placed plus 10 x (1 + 2 + ... + lines cleared).
	/// </summary>
	public int SetSelectedBlock (GameObject block, out int linesCleared)
	{
		HashSet<int> clear = new HashSet<int> ();
		linesCleared = 0;
		foreach (List<int> line in lines) {
			if (line.TrueForAll (Full)) {
				linesCleared++;
				clear.UnionWith (line);
			}
		}
		List<GameObject> gone = new List<GameObject> ();
		bool ice = false;
		foreach (int i in clear) {
			GameObject t = At (i);
			Tile tile = t.GetComponent<Tile> ();
			if (tile.isHaveBomb) {
				tile.SetRemoved ();
			}
			ice |= t.tag == "TileIce";
			// Untagged at once, so ice and colour group counts no longer see it.
			t.tag = "Untagged";
			iTween.ScaleTo (t, Vector3.zero, waitTime);
			gone.Add (t);
			tiles [i / cols, i % cols] = null;
		}
		if (linesCleared > 0) {
			AudioManager am = AudioManager.Instance ();
			AudioClip[][] levels = { am.collapseLevel1_1, am.collapseLevel1_2, am.collapseLevel2_1,
				am.collapseLevel2_2, am.collapseLevel3_1, am.collapseLevel3_2 };
			PlayOne (levels [Mathf.Min (linesCleared, levels.Length) - 1]);
			if (VersionConfig.WOOD_FALL) {
				PlayOne (am.woodFallen);
			}
			if (ice) {
				AudioManager.PlaySound (am.iceBroken);
			}
			GameController.sharedGameController.isRunningEffect = true;
			StartCoroutine (DestroyCleared (gone));
		}
		if (gameMode == GameController.GameMode.Bomb) {
			bombGenerateCount++;
			NotificationCenter.DefaultCenter.PostNotification (this, "DecreaseBombCount");
			if (bombGenerateCount % BOMB_EVERY == 0 && !exploded) {
				List<Tile> free = new List<Tile> ();
				foreach (int i in cells) {
					if (Full (i) && At (i).tag != "TileIce" && !At (i).GetComponent<Tile> ().isHaveBomb) {
						free.Add (At (i).GetComponent<Tile> ());
					}
				}
				if (free.Count > 0) {
					free [Random.Range (0, free.Count)].SetHaveBomb ();
				}
			}
		}
		return placedCount + 5 * linesCleared * (linesCleared + 1);
	}

	static void PlayOne (AudioClip[] clips)
	{
		if (clips != null && clips.Length > 0) {
			AudioManager.PlaySound (clips [Random.Range (0, clips.Length)]);
		}
	}

	IEnumerator DestroyCleared (List<GameObject> gone)
	{
		yield return new WaitForSeconds (waitTime);
		foreach (GameObject t in gone) {
			if (t) {
				Destroy (t);
			}
		}
		if (GameController.sharedGameController) {
			GameController.sharedGameController.isRunningEffect = false;
		}
	}

	public bool CheckIsAllCleared ()
	{
		return !cells.Exists (Full);
	}

	/// <summary>
	/// A block of the list that still fits somewhere (in rotate mode, in any turn), else null.
	/// </summary>
	public GameObject CheckGameOver ()
	{
		BlockRandomData data = BlockRandomData.getSharedInstance ();
		foreach (GameObject go in GameController.sharedGameController.blockList.GetComponent<BlockList> ().blocks) {
			if (!go) {
				continue;
			}
			int shape = go.GetComponent<Block> ().shapeIndex;
			for (int k = 0; k < (gameMode == GameController.GameMode.CanRotate ? 6 : 1); k++, shape = data.rotated [shape]) {
				foreach (int i in cells) {
					if (Cover (shape, i % cols, i / cols) != null) {
						return go;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Rows (the first group of lines) the block would fill where it is now.
	/// </summary>
	public bool CheckBlockFillAnyRows2 (GameObject block, out int[] result)
	{
		return Fill (block, 0, rows, out result);
	}

	/// <summary>
	/// Columns (hex: the other lines, counted from 0) the block would fill where it is now.
	/// </summary>
	public bool CheckBlockFillAnyColumns2 (GameObject block, out int[] result)
	{
		return Fill (block, rows, lines.Count, out result);
	}

	bool Fill (GameObject block, int from, int to, out int[] result)
	{
		List<int> cover = Cover (block) ?? new List<int> (), res = new List<int> ();
		for (int l = from; l < to; l++) {
			if (lines [l].Exists (cover.Contains) && lines [l].TrueForAll (i => Full (i) || cover.Contains (i))) {
				res.Add (l - from);
			}
		}
		result = res.ToArray ();
		return res.Count > 0;
	}

	/// <summary>
	/// Smile faces on the tiles of those lines, the dragged block's included.
	/// </summary>
	public void HighlightRowsAndColsCanClear (int[] rowsToClear, int[] colsToClear)
	{
		HideAllCanClearHighlights ();
		highlighted.Clear ();
		foreach (int l in rowsToClear ?? new int[0]) {
			highlighted.Add (l);
		}
		foreach (int l in colsToClear ?? new int[0]) {
			highlighted.Add (l + rows);
		}
		List<int> cover = lastChecked ? Cover (lastChecked.gameObject) : null;
		foreach (int l in highlighted) {
			foreach (int i in lines [l]) {
				if (Full (i)) {
					Smile (At (i), true);
				} else if (cover != null && cover.Contains (i)) {
					Smile (lastChecked.tiles [cover.IndexOf (i)], true);
				}
			}
		}
	}

	public static void Smile (GameObject t, bool on)
	{
		Tile tile = t.GetComponent<Tile> ();
		if (!on) {
			tile.RemoveSmileFace ();
		} else if (tile.smileFacePrefab) {
			tile.AddSmileFace ();
		}
	}

	public void HideAllCanClearHighlights ()
	{
		foreach (int i in cells) {
			if (Full (i)) {
				Smile (At (i), false);
			}
		}
		if (lastChecked) {
			lastChecked.RemoveSmileFacesInRowsAndCols (null, null);
		}
	}

	public void RemoveSmileFacesInRowsAndCols ()
	{
		foreach (int l in highlighted) {
			foreach (int i in lines [l]) {
				if (Full (i)) {
					Smile (At (i), false);
				}
			}
		}
		highlighted.Clear ();
	}

	/// <summary>
	/// Daily mode: after delay, ice fills a sixth of the empty cells at random.
	/// </summary>
	public void RandomIces (float delay)
	{
		Invoke ("AddIces", delay);
	}

	void AddIces ()
	{
		List<int> free = cells.FindAll (i => !Full (i));
		for (int n = cells.Count / 6; n > 0 && free.Count > 0; n--) {
			int k = Random.Range (0, free.Count);
			GameObject t = NewTile (0, true);
			SetTile (free [k], t, 0);
			iTween.ScaleFrom (t, Vector3.zero, 0.3f);
			free.RemoveAt (k);
		}
		AudioManager.PlaySound (AudioManager.Instance ().iceAppear);
	}

	/// <summary>
	/// A bomb reached 0: the explosion sounds and the game ends a second later.
	/// </summary>
	public void Explose ()
	{
		if (exploded) {
			return;
		}
		exploded = true;
		AudioManager.PlaySound (AudioManager.Instance ().bombExploded);
		Invoke ("BombGameOver", 1f);
	}

	void BombGameOver ()
	{
		GameController.sharedGameController.GameOver (true);
	}

	/// <summary>
	/// The cells as text, one row a line: '.' empty, '#' tile, '*' ice, a digit for a bomb's
	/// count ('B' above 9), ' ' for no cell.
	/// </summary>
	public string Describe ()
	{
		StringBuilder sb = new StringBuilder ();
		for (int r = 0; r < rows; r++) {
			for (int c = 0; c < cols; c++) {
				GameObject t = tiles [r, c];
				Tile tile = t ? t.GetComponent<Tile> () : null;
				sb.Append (!bgs [r, c] ? ' ' : !t ? '.' : t.tag == "TileIce" ? '*'
					: !tile.isHaveBomb || tile.isRemoved ? '#' : tile.bombCount < 10 ? (char)('0' + tile.bombCount) : 'B');
			}
			sb.Append ('\n');
		}
		return sb.ToString ();
	}

	/// <summary>
	/// The cells as InitBoard takes them back (null where the hex matrix has no cell).
	/// </summary>
	public TileData[,] GetMatrixData ()
	{
		TileData[,] m = new TileData[rows, cols];
		foreach (int i in cells) {
			TileData d = m [i / cols, i % cols] = new TileData ();
			if (Full (i)) {
				Tile tile = At (i).GetComponent<Tile> ();
				d.shapeIndex = d.colorIndex = tile.shapeIndex;
				d.isIce = At (i).tag == "TileIce";
				d.bombCount = tile.isHaveBomb && !tile.isRemoved ? tile.bombCount : 0;
			}
		}
		return m;
	}
}
