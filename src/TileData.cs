using System;

namespace Puzzle.Spawn
{
	/// <summary>
	/// One board cell's saved state: shapeIndex is the tile's colour index (-1 for an empty cell),
	/// bombCount its bomb countdown (0 for none), isIce an ice tile, colorIndex the double cross
	/// group (0-2).
	/// </summary>
	[Serializable]
	public class TileData
	{
		public int shapeIndex = -1;
		public int bombCount;
		public bool isIce;
		public int colorIndex;
	}

	/// <summary>
	/// Cube coordinates of a hex cell; q + r + s is always 0.
	/// </summary>
	public class Hex
	{
		public int q, r, s;

		public Hex (int q, int r, int s)
		{
			this.q = q;
			this.r = r;
			this.s = s;
		}

		public Hex (int q, int r) : this (q, r, -q - r)
		{
		}
	}
}
