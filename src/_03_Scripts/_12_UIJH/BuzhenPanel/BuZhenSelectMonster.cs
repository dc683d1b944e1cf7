/*
 * Fills the monster picker for the formation screen. It shows eight slots per page from
 * UserInfoJH.userMonsters and opens an info dialog for a slot. Each visible slot also gets the
 * monster data that BuZhenDragMe needs to start a drag. msList and mosIdLists are filled when the
 * picker is enabled and cleared when it is disabled. MakeUI reads them by page, so initSelectMos
 * must run before paging or showMonsterInfo.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;
public class BuZhenSelectMonster : MonoBehaviour
{
	public Text pageTxt;
	public WupinSelect wpSelect;
	public Transform parentGw;
	public Sprite defaultGwIcon;
	
	public Image head;
	public Text lingqi;
	public Text tegong;
	public Text nameJh;
	public Text zhongzu;
	public Text level;
	public Text liliang;
	public Text moli;
	public Text minji;
	public Text ack;
	public Text shengMing;
	public Text huJia;
	public Text faKang;
	public Text speed;
	public Text mofa;
	
	public Text skills;
	
	public GameObject monsterInfoDialog;
	private int allPage = 1;
	private int currentPage = 1;
	
	private List<Button> mosList = new List<Button> ();
	public List<string> mosIdLists = new List<string> ();
	private List<BuZhenDragMe> buZhenDragMeList = new List<BuZhenDragMe> ();

	/// <summary>
	/// Maps each monster id to its monster, while mosIdLists keeps the order used for paging.
	/// </summary>
	public Dictionary<string,Monsters> msList = new Dictionary<string, Monsters>();
	void Awake ()
	{
		// Each child i of parentGw must hold a child named i with the button and drag component.
		// MakeUI uses eight slots, so at least eight children are needed.
		for (int i = 0; i < parentGw.childCount; i++) {
			
			GameObject gm = parentGw.GetChild (i).Find (i + "").gameObject;
			buZhenDragMeList.Add(gm.GetComponent<BuZhenDragMe>());
			Button but = gm.GetComponent<Button> ();
			
			mosList.Add (but);
		}
	}
	
	
	//關閉佈陣UI
	public void closeBuZhen (GameObject buzhenGm)
	{
		// Counts the monsters with a positive formation position.
		int count = 0;
		foreach (var item in UserInfoJH.userMonsters.Values) {
			if(item.pkPostion > 0){
				count++;
			}
		}
		
		// When the level text is 2 and the player owns two or more monsters but fewer than two are
		// deployed, closing is refused.
		if (count < 2 && int.Parse(AppGlobal.UM.level.text) == 2  && UserInfoJH.userMonsters.Values.Count >= 2)
		{
			AppGlobal.UM.messageRect.showMessage("請上陣第2只生物噢！");
			return;
		}
		// Exactly two deployed at this level with maoxianLevel 2 moves the new-player guide on.
		if (count == 2 && int.Parse(AppGlobal.UM.level.text) == 2 && AppGlobal.UM.maoxianLevel == 2) {
			AppGlobal.UM.newPlayerGuide.toFirstMaoLv3();
		}
		AppGlobal.UM.setActiveForAnim (buzhenGm, false, 0f, true,true);
		AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.transform.Find("hand").gameObject.SetActive(true);
		
		
	}
	
	/**
     * 选择框中显示为上阵生物信息
     * */
	public void initSelectMos(){
		msList.Clear ();
		mosIdLists.Clear ();
		foreach (var item in UserInfoJH.userMonsters.Values) {
			mosIdLists.Add (item.userMoId);
			msList.Add(item.userMoId,item);
		}
		// This is ceiling division. For example, 11 monsters gives 11/8 = 1 plus 1 for the
		// remainder, so 2 pages. Zero monsters gives 0 pages, and paging then does nothing.
		allPage = UserInfoJH.userMonsters.Count / 8;
		
		if (UserInfoJH.userMonsters.Count % 8 != 0)
			allPage++;
		
		pageTxt.text = currentPage + "/" + allPage;
		
		MakeUI ();
	}

	void OnDisable(){
		msList.Clear ();
		mosIdLists.Clear ();
	}
	void OnEnable()
	{
		StartCoroutine (te());
	}
	IEnumerator te(){
		initSelectMos ();
		yield return null;
	}
	//生成选择框中的生物数据
	private void MakeUI ()
	{
		// Page 2 maps slots 0–7 to indices 8–15. Any index past the monster count leaves its slot
		// blank.
		int start = (currentPage - 1) * 8;
		int startButton = 0;
		
		for (int i = start; i < start + 8; startButton++, i++) {
			// Every slot is reset first, so a slot beyond the list shows the default icon and
			// cannot be dragged.
			mosList [startButton].image.sprite=defaultGwIcon;
			buZhenDragMeList [startButton].currentGwId =null;
			buZhenDragMeList [startButton].userMid=null;
			// The slot's third child is the deployed marker, which is shown when pkPostion is
			// nonzero.
			mosList [startButton].transform.parent.GetChild(2).gameObject.SetActive(false);
			if(i >= UserInfoJH.userMonsters.Count){
				continue;
			}
			Monsters m = msList [mosIdLists [i]];
			Sprite sp = JhUtils.getMonseterIcon(m.mid);
			mosList [startButton].image.sprite = sp;
			
			if(m.pkPostion != 0){
				mosList [startButton].transform.parent.GetChild(2).gameObject.SetActive(true);
			}
			buZhenDragMeList [startButton].currentGwId = m.mid;
			buZhenDragMeList[startButton].isBy=m.isBY;
			buZhenDragMeList[startButton].byColor=m.byColor;
			buZhenDragMeList[startButton].userMid=m.userMoId;
			
			// A byColor other than "0" applies the variant color to the slot icon. Otherwise the
			// material is cleared, so a reused slot does not keep the previous color.
			if(m.byColor!="0"){
				JhDataInfo.setByColor(m.byColor,mosList [startButton].image);
			}else{
				mosList [startButton].image.material = null;
			}
		}
	}
	
	
	//下一页按钮
	public void nextPage ()
	{
		if (allPage == 0)
			return;
		
		// Stepping past the last page clamps back to it, and the page is redrawn anyway.
		currentPage++;
		
		if (currentPage > allPage) {
			
			currentPage = allPage;
		} 
		
		
		pageTxt.text = currentPage + "/" + allPage;
		
		MakeUI ();
	}
	
	//上一页按钮
	public void upPage ()
	{
		
		if (allPage == 0)
			return;
		
		currentPage--;
		
		// Stepping below page 1 clamps to 1.
		if (currentPage == 0) {
			
			currentPage = 1;
		} 
		
		pageTxt.text = currentPage + "/" + allPage;
		
		MakeUI ();
		
	}
	
	//选择框中点开生物信息
	public void showMonsterInfo (int index)
	{
		int start = (currentPage - 1) * 8;
		// Turns a slot index 0–7 into a list index, for example slot 3 on page 2 gives 11. An
		// index past the list is ignored.
		int currentIndex = start + index;
		
		if (currentIndex >= mosIdLists.Count) {
			
			Debug.Log ("沒有");
			return;
		}
		Monsters m = msList [mosIdLists [currentIndex]];
		
		Sprite sp =JhUtils.getMonseterIcon(m.mid);
		head.sprite = sp;
		zhongzu.text = m.zhongzu;
		level.text = m.level.ToString ();
		liliang.text = m.liliang.ToString ();
		
		moli.text = m.moli.ToString ();
		minji.text = m.minjie.ToString ();
		lingqi.text = m.lingQi.ToString ();
		tegong.text = m.teGong.ToString ();
		
		shengMing.text = m.shengming.ToString ();
		huJia.text = m.sHujia.ToString ();
		faKang.text = m.sFakang.ToString ();
		mofa.text = m.mofa.ToString ();
		
		ack.text = m.sAttack.ToString ();
		speed.text = m.speed.ToString ();
		// Skills is a '|' separated string. Entries from index 1 onward are skill ids looked up in
		// UserInfoJH.Skills, and a string with no '|' shows "無".
		string[] ss = m.Skills.Split ('|');
		
		nameJh.text = m.name +"  <color=red>"+JhDataInfo.getPingJia(m.pingJia)+"</color>";
		string treaStr = string.Empty;
		if (ss.Length > 1) {
			
			for (int j = 1; j < ss.Length; j++) {
				treaStr += UserInfoJH.Skills[ss[j]].name + " ";
			}
		} else {
			treaStr = "無";
		}
		skills.text = treaStr;
		
		monsterInfoDialog.SetActive (true);
	}
}
