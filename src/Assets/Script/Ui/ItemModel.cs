/*
 * Holds three UI Text references and two strings for one item entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemModel : MonoBehaviour {
    public Text lvTxt;    
    public Text expText;    
    public Text desTxt;

    public string itemName;

    public string itemFd;
}
