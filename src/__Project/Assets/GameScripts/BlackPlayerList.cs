/*
 * Keeps a list of blocked user ids for each server and user as a JSON array in a file under the
 * persistent data path. Each public call rereads the file through getContent, edits the parsed
 * array in memory and writes it back whole with saveData, so nothing is cached between calls. The
 * file is created holding an empty array on first access. isEncode decides whether reads and
 * writes pass through JHCodeUtil's AES helpers.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

public class BlackPlayerList  {


   static bool isEncode = false;

    /// <summary>
    /// Builds persistentDataPath/serverId/USER_ID/black_uids and creates the folder and the file if
    /// they are absent, so the reads that follow find a file.
    /// </summary>
    private static string get_black_uids_path() {
    //长期数据，放在 persistentDataPath
    string dir = Application.persistentDataPath+"/"+AppGlobal.serverId+"/"+AppGlobal.USER_ID;

    if (!Directory.Exists(dir))
    {
        Directory.CreateDirectory(dir);
    }

    string path = dir +"/black_uids";

    //如果不存在，创建文件
    if(!File.Exists(path))
    {
        // CreateNew makes an empty file, and the writer then overwrites it with "[]", encrypted
        // when isEncode is set.
        FileStream f = new FileStream(path, System.IO.FileMode.CreateNew);
        f.Close();

        StreamWriter sw = new StreamWriter(path, false);

        string defaultContent = "[]";
        if (isEncode)
        {
            defaultContent = JHCodeUtil.Encrypt(defaultContent);
        }

        sw.Write(defaultContent);
        sw.Flush();
        sw.Close();
    }

    return path;
    }

    public static JsonData getContent()
    {
        string path = get_black_uids_path();
        string content = File.ReadAllText(path);
        if (isEncode)
        {
            content = JHCodeUtil.Decrypt(content);
        }
        // An empty file gives null. addIntoList treats null as a new list, and removeList and
        // isInList treat it as having no entries.
        if (string.IsNullOrEmpty(content))
        {
            return null;
        }
        else
        {
            JsonData d = JHJsonUtils.getJson(content);
            return d;
        }
    }

    //添加到黑名单
    public static void addIntoList(string uid)
    {
        JsonData json = getContent();
        if (json == null)
        {
            json = new JsonData();
            json.Add(uid);
        }
        else
        {
            // A uid already present is not added again, so this path stores each uid at most once.
            if (isInList(uid, json) == -1)
            {
                json.Add(uid);
            }
        }
        saveData(json);
    }

    //从黑名单移除
    public static void removeList(string uid)
    {
        JsonData json = getContent();
        if (json == null)
        {
            return;
        }

        int index = isInList(uid, json);
        // Only the first match is removed, and the file is rewritten even when uid was absent.
        if (index != -1)
        {
            ((IList)json).RemoveAt(index);
        }
        saveData(json);
    }

    private static int isInList(string uid, JsonData d)
    {
        if (d == null)
        {
            return -1;
        }

        // Compares each element's string form with uid and returns the first matching index or -1.
        // For example, ["12","34"] with "34" gives 1.
        for (int i = 0; i < d.Count; i++)
        {
            string s = d[i].ToString();
            if (s == uid)
            {
                return i;
            }
        }
        return -1;
    }

    //是否在黑名单中
    public static int isInBlackList(string uid)
    {
        // Returns an index rather than a bool: -1 means the uid is not listed, and 0 or more is
        // its position.
        JsonData json = getContent();
        return isInList(uid, json);
    }

    public static void saveData(JsonData d)
    {
        // A null array is ignored. Otherwise the serialized array replaces the whole file.
        if (d == null)
        {
            return;
        }
        string content = d.ToJson();
        string path = get_black_uids_path();
        StreamWriter sw = new StreamWriter(path, false);

        if (isEncode)
        {
            content = JHCodeUtil.Encrypt(content);
        }
        sw.Write(content);
        sw.Flush();
        sw.Close();
    }
}
