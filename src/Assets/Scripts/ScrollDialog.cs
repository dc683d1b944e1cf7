/*
 * Keeps the two most recent chat lines as a short preview: addMeg trims each line and keeps a list
 * of at most two, and reloadMsg writes them with the newest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollDialog : MonoBehaviour
{
    public Text scrollText;

    [HideInInspector]
    public List<string> itemList = new List<string>();

    /// <summary>
    /// Walks from the newest entry; with two entries, index 1 is written followed by a newline and
    /// then index 0.
    /// </summary>
    public void reloadMsg()
    {
        scrollText.text = String.Empty;

        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            scrollText.text += itemList[i];
            if (i == 1 || i == 2)
            {
                scrollText.text += "\n";
            }
        }
    }

    //添加聊天信息
    public void addMeg(string nickName, string contentTxt)
    {
        // Only the first line is used. Lines of 10 or more characters are cut to 13 and get a '.',
        // e.g. 20 characters give 13 plus '.'; a link token shows its 【name】 part.
        string jContent = contentTxt.Split('\n')[0];
        int len = Mathf.Min(jContent.Length, 13);
        string[] mid = contentTxt.Split('¤');
        if (mid.Length > 1)
        {
            jContent = "<color=#00F4FFFF>" + nickName + "</color>:" + mid[2];
        }
        else if (jContent.Length < 10)
        {
            jContent = "<color=#00F4FFFF>" + nickName + "</color>:" + jContent.Substring(0, len);
        }
        else
        {
            jContent = "<color=#00F4FFFF>" + nickName + "</color>:" + jContent.Substring(0, len) + '.';
        }
        itemList.Add(jContent);
        // Only the two newest lines are kept; the oldest is dropped.
        if (itemList.Count > 2)
        {
            itemList.RemoveAt(0);
        }
    }
}
