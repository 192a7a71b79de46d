using UnityEngine;

/// <summary>
/// Console screen; Main enables it when the screen opens.
/// </summary>
public class mainConsole : MonoBehaviour
{
}
