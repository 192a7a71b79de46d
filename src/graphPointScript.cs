/*
 * Holds the Image of one graph dot, assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class graphPointScript : MonoBehaviour
{
	public Image graphDotImage;
}
