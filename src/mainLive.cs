using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Live data: speed, rpm and coolant temperature, fresh each round.
/// </summary>
public class mainLive : MonoBehaviour
{
	public Text liveText;

	public void startLive ()
	{
		obdNet obdNetwork = GameObject.Find ("Scripts").GetComponent<obdNet> ();
		if (!obdNetwork.connect (liveText)) {
			return;
		}
		StartCoroutine (obdNetwork.readLoop (gameObject, new[] { "0D", "0C", "05" }, showLive));
	}

	bool showLive (float[] values)
	{
		liveText.text = "Vitesse : " + values [0] + " km/h\r\nRégime : " + values [1] + " tr/min\r\nTempérature moteur : " + values [2] + " °C";
		return true;
	}
}
