using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// Link to the OBD-II adapter (ELM327 commands) over TCP, on the "Scripts" object.
/// </summary>
public class obdNet : MonoBehaviour
{
	// En secondes : entre deux commandes, entre deux tours
	public float cmdDelay;
	public float cmdLoop;
	// Durée de la dernière requête, en secondes
	public float ping;
	TcpClient client;
	NetworkStream stream;

	void Start ()
	{
		cmdDelay = PlayerPrefs.GetFloat ("cmdDelay");
		cmdLoop = PlayerPrefs.GetFloat ("cmdLoop");
	}

	// Opens the link at the stored address, then sets the adapter up; when it can't be reached, the
	// screen's text says so and false is returned.
	public bool connect (Text screenText)
	{
		try {
			if (client != null) {
				client.Close ();
			}
			client = new TcpClient (PlayerPrefs.GetString ("ip"), PlayerPrefs.GetInt ("port"));
			client.ReceiveTimeout = PlayerPrefs.GetInt ("timeout") * 1000;
			stream = client.GetStream ();
		} catch (Exception e) {
			Debug.Log (e.Message);
			screenText.text = "Connexion à l'adaptateur impossible";
			return false;
		}
		send ("atz");
		send (PlayerPrefs.GetString ("protocol"));
		if (PlayerPrefs.GetInt ("obd2Timeout") > 0) {
			send ("atst" + PlayerPrefs.GetInt ("obd2Timeout").ToString ("X2"));
		}
		return true;
	}

	// Returns the answer up to the '>' prompt, empty when the link fails.
	public string send (string command)
	{
		StringBuilder answer = new StringBuilder ();
		try {
			byte[] bytes = Encoding.ASCII.GetBytes (command + "\r");
			stream.Write (bytes, 0, bytes.Length);
			for (int c = stream.ReadByte (); c != '>' && c != -1; c = stream.ReadByte ()) {
				answer.Append ((char)c);
			}
		} catch (Exception e) {
			Debug.Log (e.Message);
		}
		return answer.ToString ().Trim ();
	}

	// Mode 01 : vitesse (0D) en km/h, régime (0C) en tr/min, température (05) en °C ; NaN sans réponse.
	public float read (string pid)
	{
		float start = Time.realtimeSinceStartup;
		string answer = send ("01" + pid);
		ping = Time.realtimeSinceStartup - start;
		foreach (string line in answer.Split ('\r')) {
			string hex = line.Replace (" ", string.Empty);
			if (hex.StartsWith ("41" + pid) && hex.Length > 4) {
				int value = Convert.ToInt32 (hex.Substring (4), 16);
				switch (pid) {
				case "0C":
					return value / 4f;
				case "05":
					return value - 40;
				default:
					return value;
				}
			}
		}
		return float.NaN;
	}

	// While the screen is active, reads the pids with cmdDelay between two commands, hands each round
	// to show, and waits cmdLoop; stops when show returns false.
	public IEnumerator readLoop (GameObject screen, string[] pids, Func<float[], bool> show)
	{
		float[] values = new float[pids.Length];
		while (screen.activeSelf) {
			for (int i = 0; i < pids.Length; i++) {
				if (i > 0) {
					yield return new WaitForSeconds (cmdDelay);
				}
				values [i] = read (pids [i]);
			}
			if (!show (values)) {
				yield break;
			}
			yield return new WaitForSeconds (cmdLoop);
		}
	}
}
