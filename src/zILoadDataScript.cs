/*
 * Holds a data-loading panel object and its load button reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class zILoadDataScript : MonoBehaviour
{
	public GameObject zILoadDataPanel;
	public Button loadDataFileButton;
}
