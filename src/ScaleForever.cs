using UnityEngine;

public class ScaleForever : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// The random period between 1 and 1.2 seconds keeps several pulsing objects out of step.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", new Vector3(1.1f, 1.1f, 1f),
			"time", Random.Range(1, 1.2f),
			"loopType", iTween.LoopType.pingPong
			));
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
