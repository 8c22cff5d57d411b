using UnityEngine;

/// <summary>
/// The screen that announces an unlocked achievement; only its GameObject is used.
/// </summary>
public class AchievUnlocked : MonoBehaviour
{
}
