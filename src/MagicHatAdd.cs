using UnityEngine;
using UnityEngine.UI;

public class MagicHatAdd : MonoBehaviour
{

    public Text textMessage;
    public Text textNumHat;

    // Use this for initialization
    void Start()
    {
        // Pulses the message text between its own scale and 1.1x every 0.7 seconds until the
        // object is destroyed.
        iTween.ScaleTo(textMessage.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 0.7f, "loopType", iTween.LoopType.pingPong));
    }

    // Update is called once per frame
    void Update()
    {

    }
}
