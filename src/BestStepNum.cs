using UnityEngine;

/// <summary>
/// Marks the panel that shows a level's best step count.
/// </summary>
public class BestStepNum : MonoBehaviour
{
}
