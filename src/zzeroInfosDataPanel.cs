/*
 * Holds the six Text fields of the 0-100 info data panel, set from the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class zzeroInfosDataPanel : MonoBehaviour
{
	public Text zeroTimeInfosText;
	public Text zeroVInfosText;
	public Text zeroRInfosText;
	public Text zeroDisatnceText;
	public Text zeroGMaxText;
	public Text zeroPingText;
}
