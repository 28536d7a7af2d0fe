using UnityEngine;

/// <summary>
/// Type of GameController's two score label fields, which nothing reads.
/// </summary>
public class ScoreLabel : MonoBehaviour
{
}
