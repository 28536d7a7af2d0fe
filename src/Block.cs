using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A draggable shape: Tile children laid out from its BlockRandomData shape around the block's
/// centre, and a BoxCollider over them for the touch raycast.
/// </summary>
public class Block : MonoBehaviour
{
	/// <summary>
	/// World position of its slot.
	/// </summary>
	public Vector3 posInBlockList;
	public float blockHeight;
	public Vector3 topLeftIndex;
	public int shapeIndex;
	/// <summary>
	/// Double cross colour group (0-2).
	/// </summary>
	public int colorIndex;
	/// <summary>
	/// Tiles in shape order, the top-left one first; emptied when the board takes them.
	/// </summary>
	public List<GameObject> tiles = new List<GameObject> ();
	Vector3 topLeftLocal;

	/// <summary>
	/// Builds (or rebuilds, for a turn) the tiles and collider of the shape.
	/// </summary>
	public void Init (int shape, int color)
	{
		foreach (GameObject t in tiles) {
			Destroy (t);
		}
		tiles.Clear ();
		shapeIndex = shape;
		colorIndex = color;
		BlockRandomData data = BlockRandomData.getSharedInstance ();
		int[] s = data.shapes [shape];
		List<Vector3> pos = new List<Vector3> ();
		float x0 = 1e9f, x1 = -1e9f, y0 = 1e9f, y1 = -1e9f;
		for (int k = 0; k < s.Length; k += 2) {
			Vector3 p = Board.OffsetPos (s [k], s [k + 1]);
			pos.Add (p);
			x0 = Mathf.Min (x0, p.x);
			x1 = Mathf.Max (x1, p.x);
			y0 = Mathf.Min (y0, p.y);
			y1 = Mathf.Max (y1, p.y);
		}
		Vector3 mid = new Vector3 ((x0 + x1) / 2, (y0 + y1) / 2);
		int look = GameController.gameMode == GameController.GameMode.DoubleCross ? color : data.looks [shape];
		foreach (Vector3 p in pos) {
			GameObject t = Board.NewTile (look, false);
			t.transform.SetParent (transform);
			t.transform.localPosition = p - mid;
			t.transform.localScale = Vector3.one * Board.tileScale;
			t.GetComponent<SpriteRenderer> ().sortingOrder = 2;
			tiles.Add (t);
		}
		topLeftLocal = pos [0] - mid;
		blockHeight = y1 - y0 + Board.tileScale;
		BoxCollider box = GetComponent<BoxCollider> () ?? gameObject.AddComponent<BoxCollider> ();
		box.center = Vector3.zero;
		box.size = new Vector3 (x1 - x0 + Board.tileScale, blockHeight, 1f);
	}

	/// <summary>
	/// World position of the top-left tile at the block's current position and scale.
	/// </summary>
	public Vector3 TopLeftWorld ()
	{
		return transform.position + topLeftLocal * transform.localScale.x;
	}

	public void SetChildDragState ()
	{
		foreach (GameObject t in tiles) {
			t.GetComponent<Tile> ().UpdateSortingOrder (10);
		}
	}

	public void SetChildNormalState ()
	{
		foreach (GameObject t in tiles) {
			t.GetComponent<Tile> ().UpdateSortingOrder (2);
		}
	}

	/// <summary>
	/// Its tiles only show faces for lines being highlighted, so all of them are removed.
	/// </summary>
	public void RemoveSmileFacesInRowsAndCols (int[] rows, int[] cols)
	{
		foreach (GameObject t in tiles) {
			Board.Smile (t, false);
		}
	}

	public void RunHintAnimation (Vector3 scale)
	{
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", scale * 1.2f, "time", 0.5f, "looptype", iTween.LoopType.pingPong));
	}

	public void StopRunHintAnimation (Vector3 scale)
	{
		iTween.Stop (gameObject);
		transform.localScale = scale;
	}

	/// <summary>
	/// The shape as text lines of '#' and '.'; hex shapes are drawn two characters a cell, each
	/// row shifted half a cell as on the board.
	/// </summary>
	public string Describe ()
	{
		int[] s = BlockRandomData.getSharedInstance ().shapes [shapeIndex];
		int w = Board.isHex ? 2 : 1, x0 = 99, x1 = -99, b1 = 0;
		for (int k = 0; k < s.Length; k += 2) {
			x0 = Mathf.Min (x0, w * s [k] + (w - 1) * s [k + 1]);
			x1 = Mathf.Max (x1, w * s [k] + (w - 1) * s [k + 1]);
			b1 = Mathf.Max (b1, s [k + 1]);
		}
		StringBuilder sb = new StringBuilder ();
		for (int b = 0; b <= b1; b++) {
			char[] line = new string (Board.isHex ? ' ' : '.', x1 - x0 + 1).ToCharArray ();
			for (int k = 0; k < s.Length; k += 2) {
				if (s [k + 1] == b) {
					line [w * s [k] + (w - 1) * b - x0] = '#';
				}
			}
			sb.Append (line).Append ('\n');
		}
		return sb.ToString ();
	}
}
