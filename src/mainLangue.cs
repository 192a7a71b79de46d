using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the speed unit labels of every screen.
/// </summary>
public class mainLangue : MonoBehaviour
{
	public Text[] unitTexts;

	public void changeMPH ()
	{
		setUnit ("mph");
	}

	public void changeKMH ()
	{
		setUnit ("km/h");
	}

	void setUnit (string unit)
	{
		foreach (Text unitText in unitTexts) {
			unitText.text = unit;
		}
	}
}
