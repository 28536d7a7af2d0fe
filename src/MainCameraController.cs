/*
 * Sets the application target frame rate to 60 when this camera wakes.
 */
using UnityEngine;

public class MainCameraController : MonoBehaviour {
    void Start()
    {
    }

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Update () 
    {
        
    }
}
