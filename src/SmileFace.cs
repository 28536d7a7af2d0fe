/*
 * Swaps a sprite renderer between two smile sprites every 0.3 seconds. StartAnimate ignores repeat
 * calls, and StopAnimate cancels the timer so the next run starts on smile1.
 */
using UnityEngine;

public class SmileFace : MonoBehaviour
{
    public SpriteRenderer sp;
    public Sprite smile1, smile2;
    bool isSmile1 = true;

    void Start()
    {

    }


    public void StopAnimate()
    {
        if (IsInvoking())
        {
            CancelInvoke();
            isSmile1 = true;
        }
    }

    public void StartAnimate()
    {
        if (IsInvoking())
            return;
        InvokeRepeating("ToggleSmileFace", 0.3f, 0.3f);
    }

    public void ToggleSmileFace()
    {
        sp.sprite = isSmile1 ? smile1 : smile2;
        isSmile1 = !isSmile1;
    }

    void Update()
    {

    }
}
