using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resizes this object's Image to its sprite's pixel size once, at start.
/// </summary>
public class AutoNativeSize : MonoBehaviour {
// Use this for initialization
	void Start () {
		Image image = GetComponent<Image>();
		if (image != null) {
			image.SetNativeSize();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
