/*
 * Holds the name, text and image references of one dialogue view.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalkModel : MonoBehaviour {


    public Text nickName;

    public Text content;

    public Image imgModel;

}
