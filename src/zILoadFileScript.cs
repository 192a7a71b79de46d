/*
 * Holds one file entry's label plus its delete and load buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class zILoadFileScript : MonoBehaviour
{
	public Text zILoadFileText;
	public Button zIDelFileButton;
	public Button zILoadFileButton;
}
