using UnityEngine.UI.Extensions;

/// <summary>
/// The project's own line renderer for the 0-100 graphs.
/// </summary>
public class UILineRenderer_custom : UILineRenderer
{
}
