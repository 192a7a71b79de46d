using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Alert shown on alertCanvas; its OK button is wired to ok in the scene.
/// </summary>
public class mainAlert : MonoBehaviour
{
	public Text alertText;
	UnityAction onClose;

	public void alert (string message, UnityAction onClose)
	{
		alertText.text = message;
		this.onClose = onClose;
	}

	// Bouton OK
	public void ok ()
	{
		gameObject.SetActive (false);
		if (onClose != null) {
			onClose ();
		}
	}
}
