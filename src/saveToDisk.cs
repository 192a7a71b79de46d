using UnityEngine;

/// <summary>
/// Sits beside Main on "Scripts"; Main keeps a reference to it.
/// </summary>
public class saveToDisk : MonoBehaviour
{
}
