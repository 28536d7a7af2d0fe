/*
 * Static helpers used across the game: camera bounds, colour building and hex-string parsing,
 * lookups into a hex grid stored as a 2D array, animation coroutines for text and images, and a
 * check for installed Android apps. The helpers keep no state. The coroutines must be started by a
 * MonoBehaviour, and IsAppInstalled relies on Unity's Android Java bridge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Puzzle.Spawn;

public class Utilities : MonoBehaviour {
	/// <summary>
	/// The width is the height times the screen aspect: orthographicSize 5 on a 1920x1080 screen
	/// gives a height of 10 and a width of about 17.78, centred on the camera with zero depth.
	/// </summary>
	public static Bounds OrthographicBounds() {
		float screenAspect = (float)Screen.width / Screen.height;
		float cameraHeight = Camera.main.orthographicSize * 2;
		Bounds bounds = new Bounds(Camera.main.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
		return bounds;
	}

	public static Color getColorFromRGB(int red, int green, int blue) {
		return new Color(red / 255f, green / 255f, blue / 255f);
	}

	/// <summary>
	/// Keeps the RGB and always sets alpha to 0.3, ignoring the input alpha.
	/// </summary>
	public static Color getLighterColor(Color color) {
		return new Color(color.r, color.g, color.b, 0.3f);
	}

	/// <summary>
	/// After "0x" and "#" are stripped, the first six characters give RGB, and alpha is read only
	/// when exactly eight remain; "#FF8000" gives 255, 128, 0, 255. Fewer than six characters make
	/// Substring throw, and non-hex characters make byte.Parse throw.
	/// </summary>
	public static Color hexToColor(string hex)
    {
        hex = hex.Replace ("0x", "");//in case the string is formatted 0xFFFFFF
        hex = hex.Replace ("#", "");//in case the string is formatted #FFFFFF
		byte r = 255;
		byte g = 255;
		byte b = 255;
        byte a = 255;
		r = byte.Parse (hex.Substring (0,2), System.Globalization.NumberStyles.HexNumber);
		g = byte.Parse (hex.Substring (2,2), System.Globalization.NumberStyles.HexNumber);
		b = byte.Parse (hex.Substring (4,2), System.Globalization.NumberStyles.HexNumber);
		//Only use alpha if the string has enough characters
		if (hex.Length == 8){
			a = byte.Parse (hex.Substring (6,2), System.Globalization.NumberStyles.HexNumber);
		}
        return new Color32 (r,g,b,a);
    }

	#region get set value from hex matrix
	public static TileData GetHexMatrixValue(TileData[,] hexMatrix, int N, Hex h) {
		// The row is s offset by N, and for negative s the column also shifts left by |s|. With
		// N=2, q 0 and s -1 give row 1, col 1; q -1 and s 1 give row 3, col 1. Outside the array,
		// the lookups return null and the setter returns false.
		int row = h.s + N;
		int col = h.q + N + Mathf.Min(0, h.s);
		if (row >= 0 && row < hexMatrix.GetLength(0) && col >= 0 && col < hexMatrix.GetLength(1)) {
			return hexMatrix[row, col];
		}
		return null;
	}

	public static GameObject GetHexMatrixValue(GameObject[,] hexMatrix, int N, Hex h) {
		int row = h.s + N;
		int col = h.q + N + Mathf.Min(0, h.s);
		if (row >= 0 && row < hexMatrix.GetLength(0) && col >= 0 && col < hexMatrix.GetLength(1)) {
			return hexMatrix[row, col];
		}
		return null;
	}

	public static bool SetHexMatrixValue(GameObject[,] hexMatrix, int N, Hex h, GameObject value) {
		int row = h.s + N;
		int col = h.q + N + Mathf.Min(0, h.s);
		if (row >= 0 && row < hexMatrix.GetLength(0) && col >= 0 && col < hexMatrix.GetLength(1)) {
			hexMatrix[row, col] = value;
			return true;
		}
		return false;
	}
	#endregion

	#region animation
	/// <summary>
	/// Counts from fromValue to toValue by lerping on elapsed time; for example, 0 to 100 over 2 s
	/// shows 50 at 1 s. After the loop the exact toValue is written, so a duration of 0 or less
	/// jumps straight to it.
	/// </summary>
	public static IEnumerator CoroutineIncreasePoint(Text text, float duration, int fromValue, int toValue) {
		float currentTime = 0;
		while (currentTime < duration) {
			int points = Mathf.RoundToInt(Mathf.Lerp(fromValue, toValue, currentTime / duration));
			text.text = points.ToString();
			currentTime += Time.deltaTime;
			yield return null;
		}
		text.text = toValue.ToString();
	}

	/// <summary>
	/// Waits waitTime, then lowers the alpha toward 0 over one second, keeping the RGB;
	/// CoroutineFadeOutImage below does the same for an Image.
	/// </summary>
	public static IEnumerator CoroutineFadeOutText(Text text, float waitTime) {
		// fade out with alpha
		yield return new WaitForSeconds(waitTime);
		float duration = 1f;
		float currentTime = 0f;
		while(currentTime < duration) {
			float alpha = Mathf.Lerp(1, 0, currentTime / duration);
			text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
			currentTime += Time.deltaTime;
			yield return null;
		}
	}

	public static IEnumerator CoroutineFadeOutImage(Image image, float waitTime) {
		// fade out with alpha
		yield return new WaitForSeconds(waitTime);
		float duration = 1f;
		float currentTime = 0f;
		while(currentTime < duration) {
			float alpha = Mathf.Lerp(1, 0, currentTime / duration);
			image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
			currentTime += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Never ends on its own: the z-axis angle runs from 360 down to 0 every 5 seconds before the
	/// timer restarts, so the caller must stop this coroutine.
	/// </summary>
	public static IEnumerator CoroutineRotateForever(GameObject gameObject) {
		float duration = 5f;
		float currentTime = 0;
		while(true) {
			float rotation = Mathf.Lerp(360, 0, currentTime/duration);
			gameObject.transform.rotation = Quaternion.AngleAxis(rotation, Vector3.forward);
			currentTime += Time.deltaTime;
			if (currentTime > duration) {
				currentTime = 0;
			}
			yield return null;
		}
	}
	#endregion

	/// <summary>
	/// An app counts as installed when the package manager returns a launch intent for the package;
	/// any exception from that call is logged and counts as not installed.
	/// </summary>
	public static bool IsAppInstalled(string bundleID) {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		
		Debug.Log(" ********LaunchOtherApp ");
		AndroidJavaObject launchIntent = null;
		try
		{
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		} catch (Exception ex)
		{
            Debug.Log("exception" + ex.Message);
		}

        if(launchIntent == null)
            return false;
        else
            return true;
	}
}
