using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three block slots under the board (world y SLOT_Y below the block list object); a new set
/// of three comes when all are used. In rotate mode each filled slot shows its
/// GameController.buttonRotates button, whose click is RotateBlock.
/// </summary>
public class BlockList : MonoBehaviour
{
	const float SLOT_SPACING = 1.9f;
	const float SLOT_Y = -3.5f;
	public GameObject[] blocks = new GameObject[3];

	/// <summary>
	/// The saved slots (GetBlockData), or a new random set when there are none.
	/// </summary>
	public void RandomBlocks (int[] saved)
	{
		bool any = false;
		for (int i = 0; i < 3; i++) {
			int v = saved != null && i < saved.Length ? saved [i] : -1;
			if (v >= 0) {
				Create (i, v % 100, v / 100);
				any = true;
			} else if (blocks [i]) {
				Destroy (blocks [i]);
				blocks [i] = null;
			}
		}
		if (!any) {
			NewSet ();
		}
		UpdateRotateButtons ();
	}

	/// <summary>
	/// Shape index per slot (plus 100 x the double cross colour), -1 for an empty slot.
	/// </summary>
	public int[] GetBlockData ()
	{
		int[] data = new int[3];
		for (int i = 0; i < 3; i++) {
			Block b = blocks [i] ? blocks [i].GetComponent<Block> () : null;
			data [i] = b ? b.shapeIndex + 100 * b.colorIndex : -1;
		}
		return data;
	}

	void NewSet ()
	{
		for (int i = 0; i < 3; i++) {
			Create (i, BlockRandomData.getSharedInstance ().RandomShape (Board.isHex),
				GameController.gameMode == GameController.GameMode.DoubleCross ? Random.Range (0, 3) : 0);
		}
	}

	GameObject Create (int i, int shape, int color)
	{
		if (blocks [i]) {
			Destroy (blocks [i]);
		}
		GameObject go = new GameObject ("Block" + i);
		go.transform.SetParent (transform);
		Block b = go.AddComponent<Block> ();
		b.posInBlockList = transform.position + new Vector3 ((i - 1) * SLOT_SPACING, SLOT_Y);
		go.transform.position = b.posInBlockList;
		go.transform.localScale = Vector3.one * 0.5f;
		b.Init (shape, color);
		return blocks [i] = go;
	}

	public void Reset ()
	{
		RandomBlocks (null);
	}

	/// <summary>
	/// Empties the block's slot; when all three are empty a new set comes.
	/// </summary>
	public void RemoveBlock (GameObject block)
	{
		int i = System.Array.IndexOf (blocks, block);
		if (i < 0) {
			return;
		}
		blocks [i] = null;
		Destroy (block);
		if (!blocks [0] && !blocks [1] && !blocks [2]) {
			NewSet ();
			AudioManager.PlaySound (AudioManager.Instance ().newBlocks);
		}
		UpdateRotateButtons ();
	}

	public GameObject GetBiggestBlockObj ()
	{
		GameObject best = null;
		foreach (GameObject go in blocks) {
			if (go && (!best || go.GetComponent<Block> ().tiles.Count > best.GetComponent<Block> ().tiles.Count)) {
				best = go;
			}
		}
		return best;
	}

	/// <summary>
	/// Magic hat: a one-cell block takes the block's slot.
	/// </summary>
	public void ReplaceBlockWithSmallBlock (GameObject block)
	{
		int i = System.Array.IndexOf (blocks, block);
		if (i >= 0) {
			Create (i, BlockRandomData.getSharedInstance ().SingleCell (Board.isHex), block.GetComponent<Block> ().colorIndex);
		}
	}

	public void UpdateSkin ()
	{
		foreach (GameObject go in blocks) {
			if (go) {
				foreach (GameObject t in go.GetComponent<Block> ().tiles) {
					Board.Skin (t.GetComponent<Tile> ());
				}
			}
		}
	}

	/// <summary>
	/// Rotate mode: turns the block in that slot one step and saves the list.
	/// </summary>
	public void RotateBlock (int slot)
	{
		GameObject go = blocks [slot];
		if (!go || GameController.gameState != GameController.GameState.Playing) {
			return;
		}
		Block b = go.GetComponent<Block> ();
		b.Init (BlockRandomData.getSharedInstance ().rotated [b.shapeIndex], b.colorIndex);
		GameController.sharedGameController.SaveBlockList ();
		GameController.sharedGameController.UpdateBlockHint ();
	}

	void UpdateRotateButtons ()
	{
		GameController gc = GameController.sharedGameController;
		if (!gc || gc.buttonRotates == null) {
			return;
		}
		for (int i = 0; i < gc.buttonRotates.Length && i < 3; i++) {
			if (gc.buttonRotates [i]) {
				gc.buttonRotates [i].gameObject.SetActive (GameController.gameMode == GameController.GameMode.CanRotate && blocks [i]);
			}
		}
	}
}
