///////////////////////////////////////////////////////////////////////////////
// CanvasDebug.cs
///////////////////////////////////////////////////////////////////////////////


using UnityEngine;
using UnityEngine.UI;

public class CanvasDebug : MonoBehaviour {
	public Text textDebug;

	# region Public methods

	/// <summary>
	/// Cached on the first successful lookup; after CloseCanvas destroys the object, Unity's null
	/// check reports it as null.
	/// </summary>
	private static CanvasDebug sharedInstance = null;
	/// <summary>
	/// Makes the scene search run at most once: if no object named "CanvasDebug" exists at the
	/// first call, later calls return null without searching again.
	/// </summary>
	private static bool didFind = false;
	public static CanvasDebug GetSharedInstance(){
		if (sharedInstance == null && didFind == false) {
			GameObject objDebug = GameObject.Find ("CanvasDebug");
			if (objDebug != null) {
				sharedInstance = objDebug.GetComponent<CanvasDebug> ();
			} 

			didFind = true;
		}

		return sharedInstance;
	}

	/// <summary>
	/// Appends the message and a CRLF to textDebug, and does nothing when no instance was found.
	/// </summary>
	public static void LogMessage(string message){
		CanvasDebug canvasDebug = GetSharedInstance ();
		if (canvasDebug != null) {
			canvasDebug.textDebug.text += message + "\r\n";
		}
	}
		
	# endregion

	void Awake()
	{
		// Keeps the canvas alive across scene loads, so the cached instance stays usable until
		// CloseCanvas destroys it.
		DontDestroyOnLoad (this);
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void CloseCanvas()
	{
		Destroy (this.gameObject);
	}
}
