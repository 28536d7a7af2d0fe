using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resizes only the direct children's Images, not deeper descendants.
/// </summary>
public class AutoNativeSizeChilds : MonoBehaviour {

	// Use this for initialization
	void Start () {
		foreach(Transform child in transform) {
			Image image = child.gameObject.GetComponent<Image>();
			if (image != null) {
				image.SetNativeSize();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
