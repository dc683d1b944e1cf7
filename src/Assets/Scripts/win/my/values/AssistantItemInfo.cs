/*
 * Holds the fields for one assistant entry, such as an icon, a name, a grade, callbacks and
 * GameObjects; it has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssistantItemInfo  {
	public Sprite icon;
	public string Name;
	public int grade;
	public string path;
	public delegate void danTiaodelegate();
	public danTiaodelegate openDanTiaoEvt;
	public ResultEvent openRiChange;
	public List<GameObject> openGo = new List<GameObject>();
	public bool isEvent;
	public int special;
	public int talkId;
}
