/*
 * Holds UI references for one chat message row.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CharItem : MonoBehaviour
{
	public Image head;
	public Text content; // 聊天信息
	public Text nickName; // 昵稱
	public Text timeTxt;
	public Text chengHaoText; // 稱號
	public Text level;
	public Button btn;
	public Image wpIcon;
	public Button contentBtn;
}
