/*
 * Holds the button and icon of one warehouse slot for BlStore.
 */
using UnityEngine;
using UnityEngine.UI;
public class blckItem : MonoBehaviour {
	public Button btn;
	public Image icon;
}
