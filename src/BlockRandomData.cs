using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The block shapes and the random pick. Square shapes come first, hex shapes from hexFirst on.
/// A shape is a list of (column, row) cell offsets (hex: axial q and s) from its top-left cell,
/// which is listed first at (0, 0); each shape has the colour index of its family and the index
/// of the shape one turn further (a quarter turn, or a sixth on the hex board).
/// </summary>
public class BlockRandomData
{
	static BlockRandomData sharedInstance;

	public List<int[]> shapes = new List<int[]> ();
	/// <summary>
	/// Colour index per shape, as ThemeModeController.GetTileObject takes it.
	/// </summary>
	public List<int> looks = new List<int> ();
	public int[] rotated;
	public Color[] shapeColors;
	public int hexFirst;

	static string[] colors = { "29d5b1", "48bee1", "e36459", "92dc61", "ee6983", "44cb89", "f49554", "ffc651", "7b8ed2" };

	public static BlockRandomData getSharedInstance ()
	{
		if (sharedInstance == null) {
			sharedInstance = new BlockRandomData ();
		}
		return sharedInstance;
	}

	BlockRandomData ()
	{
		// Families: one cell, lines of 2 to 5, squares of 2 and 3, small and big L.
		AddFamilies (false, new int[][] {
			new int[] { 0, 0 }, new int[] { 0, 0, 1, 0 }, new int[] { 0, 0, 1, 0, 2, 0 },
			new int[] { 0, 0, 1, 0, 2, 0, 3, 0 }, new int[] { 0, 0, 1, 0, 2, 0, 3, 0, 4, 0 },
			new int[] { 0, 0, 1, 0, 0, 1, 1, 1 }, new int[] { 0, 0, 1, 0, 2, 0, 0, 1, 1, 1, 2, 1, 0, 2, 1, 2, 2, 2 },
			new int[] { 0, 0, 1, 0, 0, 1 }, new int[] { 0, 0, 1, 0, 2, 0, 0, 1, 0, 2 } });
		hexFirst = shapes.Count;
		// Hex families: one cell, lines of 2 to 4, triangle, two rhombi, hook, arch.
		AddFamilies (true, new int[][] {
			new int[] { 0, 0 }, new int[] { 0, 0, 1, 0 }, new int[] { 0, 0, 1, 0, 2, 0 },
			new int[] { 0, 0, 1, 0, 2, 0, 3, 0 }, new int[] { 0, 0, 1, 0, 0, 1 },
			new int[] { 0, 0, 1, 0, 0, 1, 1, 1 }, new int[] { 0, 0, 1, 0, -1, 1, 0, 1 },
			new int[] { 0, 0, 1, 0, 2, 0, 0, 1 }, new int[] { 0, 0, 1, 0, -1, 1, 1, 1 } });
		rotated = new int[shapes.Count];
		shapeColors = new Color[shapes.Count];
		for (int i = 0; i < shapes.Count; i++) {
			rotated [i] = Find (Normalize (Turn (shapes [i], i >= hexFirst)), i >= hexFirst ? hexFirst : 0);
			shapeColors [i] = Utilities.hexToColor (colors [looks [i]]);
		}
	}

	/// <summary>
	/// Adds every distinct turn of each family, with the family index as colour.
	/// </summary>
	void AddFamilies (bool hex, int[][] families)
	{
		for (int f = 0; f < families.Length; f++) {
			int[] s = families [f];
			for (int k = 0; k < 6; k++, s = Turn (s, hex)) {
				int[] n = Normalize (s);
				if (Find (n, hex ? hexFirst : 0) < 0) {
					shapes.Add (n);
					looks.Add (f);
				}
			}
		}
	}

	int Find (int[] s, int from)
	{
		string key = string.Join (",", s);
		for (int i = from; i < shapes.Count; i++) {
			if (string.Join (",", shapes [i]) == key) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sorts the cells top to bottom, left to right, and moves the first one to (0, 0).
	/// </summary>
	static int[] Normalize (int[] s)
	{
		List<int[]> cells = new List<int[]> ();
		for (int k = 0; k < s.Length; k += 2) {
			cells.Add (new int[] { s [k], s [k + 1] });
		}
		cells.Sort ((a, b) => a [1] != b [1] ? a [1] - b [1] : a [0] - b [0]);
		int[] n = new int[s.Length];
		for (int k = 0; k < cells.Count; k++) {
			n [2 * k] = cells [k] [0] - cells [0] [0];
			n [2 * k + 1] = cells [k] [1] - cells [0] [1];
		}
		return n;
	}

	/// <summary>
	/// One clockwise turn: (x, y) to (-y, x) on the square grid, (q, s) to (-s, q + s) on the hex one.
	/// </summary>
	static int[] Turn (int[] s, bool hex)
	{
		int[] t = new int[s.Length];
		for (int k = 0; k < s.Length; k += 2) {
			t [k] = -s [k + 1];
			t [k + 1] = hex ? s [k] + s [k + 1] : s [k];
		}
		return t;
	}

	/// <summary>
	/// The one-cell shape of the square or hex board.
	/// </summary>
	public int SingleCell (bool hex)
	{
		return hex ? hexFirst : 0;
	}

	/// <summary>
	/// A random shape of the square or hex board; in hard mode each shape weighs its cell count,
	/// so bigger shapes come more often.
	/// </summary>
	public int RandomShape (bool hex)
	{
		bool hard = GameController.gameMode == GameController.GameMode.Hard;
		int from = hex ? hexFirst : 0, to = hex ? shapes.Count : hexFirst, total = 0;
		for (int i = from; i < to; i++) {
			total += hard ? shapes [i].Length / 2 : 1;
		}
		int pick = Random.Range (0, total);
		for (int i = from; i < to - 1; i++) {
			pick -= hard ? shapes [i].Length / 2 : 1;
			if (pick < 0) {
				return i;
			}
		}
		return to - 1;
	}
}
