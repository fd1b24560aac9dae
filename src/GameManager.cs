using UnityEngine;

/// <summary>
/// Marks a loaded level. ManagedBehaviour waits until one exists before its triggers act.
/// </summary>
public class GameManager : MonoBehaviour
{
}
