/*
 * Sends form posts as coroutines run on AppGlobal.UM and passes the parsed JSON reply to
 * resultHandler subscribers. post sets isResult and starts posthandler. posthandler adds signId,
 * reqId and, for a logged-in user, an MD5 sign, then sends the form with the session cookie. A
 * reply with state "-1" loads the loading scene and suppresses the callback. A successful reply
 * with no state key gets state "0". Any chengJiuJh entries are shown before the callback runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;

public class HttpUtil {
    public delegate void ResultEvent(WWW www, JsonData jd);
    public event ResultEvent resultHandler;
    /// <summary>
    /// Cleared when the server reports state -1, so resultHandler is not called for that reply.
    /// </summary>
    bool isResult;
    private IEnumerator posthandler(WWWForm wf, string url)
    {
        Dictionary<string, string> head = new Dictionary<string, string>();
        head.Add("Content-Type", "application/x-www-form-urlencoded");
        head.Add("Cookie", AppGlobal.COOKIE);
        
        AppGlobal.key++;
        string strkey = System.DateTime.Now.ToString("yy-mm-dd-hh-mm-ss") + AppGlobal.key;
        wf.AddField("signId", strkey);
        wf.AddField("reqId", AppGlobal.USER_ID);
        // The signature covers the URL-decoded body, including signId and reqId, followed by
        // TokenKey. sign is added after hashing, so it is not part of its own input.
        string str = System.Text.Encoding.UTF8.GetString(wf.data);
        str = WWW.UnEscapeURL(str);
		string m5 = md5(str + AppGlobal.TokenKey);
		if (AppGlobal.USER_ID != "0")
		{          
			wf.AddField("sign",m5);        
		}
        WWW www = new WWW(url, wf.data, head);
        yield return www;
        Debug.Log(www.url + ": " + www.text);
        JsonData jd = JHJsonUtils.getJson(www.text);
        IDictionary tdictionary = jd;
        if (www.error == null && tdictionary != null)//如果没有错误
        {
            if (tdictionary.Contains("state")) //身份验证错误
            {
                if (jd["state"].ToString() == "-1")
                {
                    AppGlobal.ErrorInfo = "登錄超時|賬號在其他地方登錄\n(加速器也可能會導致你道具丟失,被擠下線的情況！)";
                    UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
                    isResult = false;
                }
            }
            else
            {
                // Gives handlers a state key to read even when the server sent none.
                tdictionary.Add("state", "0");
            }
        }
        if (jd == null)
        {
            AppGlobal.UM.messageRect.showMessage("網絡解析失敗！請檢查網絡！或者聯系客服");
        }
        //检查是否有成就信息
        if (resultHandler != null && isResult)
        {
            JsonData chenJiudh = JHJsonUtils.optionJson(jd, "chengJiuJh");
            if (chenJiudh !=null && chenJiudh.Count > 0)
            {
                AppGlobal.UM.ShowTipsHas (AppGlobal.UM.newChengJiuImg.transform,new Vector3(50.4F,4.5F,0),new Vector3(0.9f,0.9f,1));
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_Hint, false);
                AppGlobal.UM.chengJiuDg.addChengJiuDg(chenJiudh);
            }
            resultHandler (www, jd);
        }
    }
    public  void post(string url, WWWForm wf)
    {
         // Reset on every call so an earlier state -1 reply does not block this request's
         // callback. AppGlobal.UM must exist because it hosts the coroutine.
         isResult = true;
        AppGlobal.UM.StartCoroutine(posthandler(wf, url));
    }
    /// <summary>
    /// Returns the lowercase hex MD5 of the UTF-8 bytes of s, with each byte padded to two digits,
    /// 32 characters in all.
    /// </summary>
    public static string md5(string s)
    {
        MD5  md5 = new MD5CryptoServiceProvider();
        byte[] t = Encoding.UTF8.GetBytes(s);

        byte[] md5Data = md5.ComputeHash(t);//将传入的字符串转化为byte对象进行加密
        md5.Clear();

        string str = "";
        for (int i = 0; i < md5Data.Length; i++)
        {
            str += Convert.ToString(md5Data[i], 16).PadLeft(2, '0');
        }
        str = str.PadLeft(32, '0');
        return str;
    }
}
