using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dashboard: speed in the stored unit and rpm; its unit label is one of mainLangue's.
/// </summary>
public class dashboard : MonoBehaviour
{
	public Text speedText;
	public Text rpmText;

	public void startDashboard ()
	{
		obdNet obdNetwork = GameObject.Find ("Scripts").GetComponent<obdNet> ();
		if (!obdNetwork.connect (speedText)) {
			return;
		}
		StartCoroutine (obdNetwork.readLoop (gameObject, new[] { "0D", "0C" }, showDashboard));
	}

	bool showDashboard (float[] values)
	{
		// La vitesse arrive en km/h
		float speed = PlayerPrefs.GetString ("unite") == "mph" ? values [0] / 1.609344f : values [0];
		speedText.text = speed.ToString ("0");
		rpmText.text = values [1].ToString ("0");
		return true;
	}
}
