using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 0-100 km/h timing, from the first speed above 0, on the zero screen's info panel.
/// </summary>
public class mainZeroCents : MonoBehaviour
{
	public zzeroInfosDataPanel zeroInfos;
	obdNet obdNetwork;
	bool running;
	float startTime, lastTime, lastSpeed, distance, gMax;

	public void initZeroCent ()
	{
		foreach (Text infoText in new[] { zeroInfos.zeroTimeInfosText, zeroInfos.zeroVInfosText, zeroInfos.zeroRInfosText, zeroInfos.zeroDisatnceText, zeroInfos.zeroGMaxText, zeroInfos.zeroPingText }) {
			infoText.text = "0";
		}
		running = false;
		distance = 0;
		gMax = 0;
		obdNetwork = GameObject.Find ("Scripts").GetComponent<obdNet> ();
		if (!obdNetwork.connect (zeroInfos.zeroTimeInfosText)) {
			return;
		}
		// La vitesse est lue en dernier : ping est alors le temps de sa requête.
		StartCoroutine (obdNetwork.readLoop (gameObject, new[] { "0C", "0D" }, showZero));
	}

	bool showZero (float[] values)
	{
		float now = Time.realtimeSinceStartup;
		float speed = values [1];
		if (!running) {
			if (!(speed > 0)) {
				return true;
			}
			running = true;
			startTime = now;
		} else {
			float dt = now - lastTime;
			// km/h en m/s
			distance += (speed + lastSpeed) / 2 / 3.6f * dt;
			gMax = Math.Max (gMax, (speed - lastSpeed) / 3.6f / dt / 9.81f);
		}
		lastTime = now;
		lastSpeed = speed;
		zeroInfos.zeroTimeInfosText.text = (now - startTime).ToString ("0.00") + " s";
		zeroInfos.zeroVInfosText.text = speed.ToString ("0") + " km/h";
		zeroInfos.zeroRInfosText.text = values [0].ToString ("0") + " tr/min";
		zeroInfos.zeroDisatnceText.text = distance.ToString ("0") + " m";
		zeroInfos.zeroGMaxText.text = gMax.ToString ("0.00") + " g";
		zeroInfos.zeroPingText.text = (obdNetwork.ping * 1000).ToString ("0") + " ms";
		// Arrêt à 100 km/h, le temps final reste affiché
		return speed < 100;
	}
}
