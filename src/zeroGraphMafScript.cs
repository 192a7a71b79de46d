/*
 * Holds the Text that shows the MAF value on the graph.
 */
using UnityEngine;
using UnityEngine.UI;

public class zeroGraphMafScript : MonoBehaviour
{
	public Text graphMafText;
}
