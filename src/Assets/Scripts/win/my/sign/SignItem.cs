/*
 * Holds the UI references for one sign-in entry and has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignItem : MonoBehaviour {

	public Image wupin;
	public Image maskImg;

	public Text signedText;

	public Text signedName;
	public Text signedTime;
	public GameObject yiXing;
}
