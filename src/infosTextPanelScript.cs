/*
 * Holds the left and right Text fields of an info panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class infosTextPanelScript : MonoBehaviour
{
	public Text leftText;
	public Text rightText;
}
