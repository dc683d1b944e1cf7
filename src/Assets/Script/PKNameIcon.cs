/*
 * Holds an icon image and a name text, both set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;


public class PKNameIcon : MonoBehaviour {

    public Image icon;
    public Text nameTxt;
   
}
