/*
 * Holds UI references for one friend or recommendation row.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FirendItem : MonoBehaviour
{
	public Text lv;
	public Text nickName;
	public Image headImg;
	public Button bt;
	public Image hasMsg;
}
