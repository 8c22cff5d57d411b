using UnityEngine;

/// <summary>
/// Ambient light of the line, held by MainTrain; it has no behaviour of its own.
/// </summary>
public class DayAndNight : MonoBehaviour
{
}
