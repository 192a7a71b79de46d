/*
 * Holds the five result Text fields of a 0-100 info panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class zIFPanel : MonoBehaviour
{
	public Text zeroVDepartText;
	public Text zeroVFinalText;
	public Text zeroDureeText;
	public Text zeroDisatnceText;
	public Text zeroGMaxText;
}
