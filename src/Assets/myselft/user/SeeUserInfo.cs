/*
 * Shows another player's profile popup: showUsInfo records the id, opens the panel and posts the
 * encrypted id, and the reply handler fills the labels or closes the panel on failure. The
 * add-friend button is hidden when a friend with the same nickname already exists. pingBi and
 * pingBi2 toggle the player in BlackPlayerList, and updatePingBi matches the block button label to
 * the list. The block control stays hidden while the request is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class SeeUserInfo : MonoBehaviour
{
     public Text vipTxt;
     public Text jinjichangTxt;
     public Text lvTxt;
     public Text buluoTxt;
     public Text mingWangTxt;
     public Text maoxianTxt;
     public Text tujianTxt;
     public Text nickNameTxt;
     public Text chengJiuTxt;
     public Text chengHaoTxt;
     public Image headImg;

     public AddFriend af;
     public GameObject addFBt;

     /// <summary>
     /// Id of the profile on show, used as the block-list key; it is set before the request is
     /// sent.
     /// </summary>
     private string fuid = "-1";

     public Text pingBiText;
     public GameObject pingbiObj;

     public void showUsInfo(string suid)
     {
          // Hides the block control until a reply has been handled.
          if (pingbiObj.activeSelf)
          {
               pingbiObj.SetActive(false);
          }
          fuid = suid;
          this.gameObject.SetActive(true);
          AppGlobal.UM.loding.showLoding();
          HttpUtil h = new HttpUtil();
          WWWForm fd = new WWWForm();
          fd.AddField("suid", JHCodeUtil.Encrypt(suid,AppGlobal.MMKey));
          h.resultHandler += new HttpUtil.ResultEvent(canUsInfo_resultHandler);
          h.post(AppGlobal.SERVER_IP + ServerAction.canUsInfo, fd);
     }

     private void canUsInfo_resultHandler(WWW www, JsonData jd)
     {
          AppGlobal.UM.loding.closeLoding();
          if (www.error != null)
          {
               // A network failure or empty JSON closes the popup without a message.
               this.gameObject.SetActive(false);
               return;
          }
          if (jd == null)
          {
               this.gameObject.SetActive(false);
               Debug.Log("json空的");
               return;
          }
          if (jd["state"].ToString() == "1")
          {
               JsonData userInfo = jd["usInfo"];

               // headGid is "iconId&colorId", and colorId defaults to "0" when missing; e.g.
               // "12&3" gives icon 12 tinted with color 3, while "12" gives the plain icon 12.
               string[] sts = userInfo["headGid"].ToString().Split('&');
               string colorId = "0";
               if (sts.Length > 1)
               {
                    colorId = sts[1];
               }
               headImg.overrideSprite = JhUtils.getMonseterIcon(sts[0]);
               // Color "0" clears the material so a tint from an earlier profile doesn't carry
               // over.
               if (colorId != "0") JhDataInfo.setByColor(colorId, headImg);
               else headImg.material = null;

               vipTxt.text = "VIP " + userInfo["vipLevel"];
               lvTxt.text = "食物鏈:" + userInfo["level"];
               // The tribe rank name comes from InBuLuo.zhiweiLevel, indexed by the parsed
               // zhiweiLv.
               if (userInfo["blName"] != null)
               {
                    buluoTxt.text = "部落:" + userInfo["blName"] + "(" + InBuLuo.zhiweiLevel[int.Parse(userInfo["zhiweiLv"].ToString())] + ")";
               }
               else
               {
                    buluoTxt.text = "部落:暫無"; ;
               }

               chengJiuTxt.text = "成就點:" + userInfo["chengJiu"];
               mingWangTxt.text = "名望:" + userInfo["mingWang"];
               maoxianTxt.text = "冒險:" + userInfo["maoxianlevel"] + "<color=#FF3AB0FF>★" + userInfo["mxSumXing"] + "</color>";
               tujianTxt.text = "圖鑒數:" + userInfo["tjCt"];
               nickNameTxt.text = userInfo["nickName"].ToString();
               jinjichangTxt.text = "競技場:" + userInfo["paiMin"].ToString();

               addFBt.SetActive(true);
               // Friends are matched by nickname, not by id.
               foreach (FriendInfo friend in UserInfoJH.friends.Values)
               {
                    if (friend.nickName == nickNameTxt.text)
                    {
                         addFBt.SetActive(false);
                         break;
                    }
               }

               JsonData data = jd["data"];
               // The title row appears only when data has entries, using the first entry's name.
               chengHaoTxt.transform.parent.gameObject.SetActive(false);
               if (data.Count > 0)
               {
                    chengHaoTxt.transform.parent.gameObject.SetActive(true);
                    chengHaoTxt.text = JHJsonUtils.optionString(data[0], "name");
               }

          }
          else
          {
               AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
               this.gameObject.SetActive(false);
          }

          updatePingBi();
     }
     // 添加好友
     public void addFriend()
     {
          // Adding friends needs food-chain level 19, parsed from the HUD level text.
          if (int.Parse(AppGlobal.UM.level.text) < 19)
          {
               AppGlobal.UM.messageRect.showMessage("開啟好友功能需要食物鏈達到19段，快去提升食物鏈吧！");
               return;
          }
          af.FC.gameObject.SetActive(true);
          af.FC.gameObject.SetActive(false);
          af.addFriendForNcikName(nickNameTxt.text);
     }

     public void pingBi()
     {
          // Blocking asks for confirmation first; unblocking runs immediately.
          if (BlackPlayerList.isInBlackList(fuid) == -1)
          {
               AppGlobal.UM.dialogisOK.openDialog("你確定要屏蔽該玩家？以后都看不到他的存在了噢？", "屏蔽", "取消", pingBi2, null);
          }
          else
          {
               pingBi2();
          }
     }

     /// <summary>
     /// Toggles membership; isInBlackList returns -1 when the id is absent.
     /// </summary>
     public void pingBi2()
     {
          if (BlackPlayerList.isInBlackList(fuid) == -1)
          {
               BlackPlayerList.addIntoList(fuid);
          }
          else
          {
               BlackPlayerList.removeList(fuid);
          }

          AppGlobal.UM.messageRect.showMessage("操作成功");
          updatePingBi();
     }

     /// <summary>
     /// Shows the block control again and sets its label to block or unblock to match the current
     /// list.
     /// </summary>
     private void updatePingBi()
     {
          if (!pingbiObj.activeSelf)
          {
               pingbiObj.SetActive(true);
          }
          if (BlackPlayerList.isInBlackList(fuid) == -1)
          {
               pingBiText.text = "屏蔽此人";
          }
          else
          {
               pingBiText.text = "取消屏蔽";
          }
     }

}
