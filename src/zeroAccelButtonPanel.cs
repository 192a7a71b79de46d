/*
 * Holds the four buttons of the 0-100 acceleration button panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class zeroAccelButtonPanel : MonoBehaviour
{
	public Button allButton;
	public Button tenButton;
	public Button graphButton;
	public Button saveButton;
}
