/*
 * Unity component holding references to one reward entry's image, name text and count text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : MonoBehaviour
{
    public Image wpImage;
    public Text wpName;
    public Text count;
}
