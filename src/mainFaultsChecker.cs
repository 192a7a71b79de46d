using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Fault scan: reads the stored trouble codes (mode 03) and lists them.
/// </summary>
public class mainFaultsChecker : MonoBehaviour
{
	public Text faultsText;

	public void connectODB ()
	{
		obdNet obdNetwork = GameObject.Find ("Scripts").GetComponent<obdNet> ();
		if (!obdNetwork.connect (faultsText)) {
			return;
		}
		List<string> codes = new List<string> ();
		foreach (string line in obdNetwork.send ("03").Split ('\r')) {
			string hex = line.Replace (" ", string.Empty);
			// Deux octets par code après 43 : deux bits pour la lettre, puis quatre chiffres
			for (int i = 2; hex.StartsWith ("43") && i + 4 <= hex.Length; i += 4) {
				int code = Convert.ToInt32 (hex.Substring (i, 4), 16);
				if (code != 0) {
					codes.Add ("PCBU" [code >> 14] + (code & 0x3FFF).ToString ("X4"));
				}
			}
		}
		faultsText.text = codes.Count == 0 ? "Aucun code défaut enregistré" : string.Join ("\r\n", codes);
	}
}
