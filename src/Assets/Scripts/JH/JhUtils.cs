/*
 * Loads sprites and audio through AssetManager. The bundle name is a fixed prefix plus the id, and
 * the asset name is the id itself. It also checks text against a word list.
 */
using UnityEngine;
using UnityEngine.UI;

public class JhUtils
{
    public JhUtils ()
    {
    }
    
    public static Sprite getWuPiIcon (string wpId, bool isWpId = false)
    {
        string str;
        // When isWpId is false, the id is first mapped to an icon id. An unknown id returns null
        // before any asset load.
        if (!isWpId) {
            if (!UserInfoJH.AllWuPinIconIds.ContainsKey (wpId)) {
                return null;
            }
            str = UserInfoJH.AllWuPinIconIds [wpId];
        } else {
            str = wpId;
        }

        Sprite s = AssetManager.instance.LoadAssetImg ("wupinicon" + str, str);

        return s;
    }

    public static Sprite getSkillIcon (string id)
    {
        Sprite s = AssetManager.instance.LoadAssetImg ("skillicon" + id, id);
        
        return s;
    }

    public static Sprite getMonseterIcon (string id)
    {

       Sprite s = AssetManager.instance.LoadAssetImg ("monsterhead" + id, id);
        return s;
    }

    public static Sprite getMonseterModel (string id)
    {

       Sprite s = AssetManager.instance.LoadAssetImg ("monstermodel" + id, id);
        return s;
    }

    public static AudioClip GetVoice (string audioName)
    {
       AudioClip a = AssetManager.instance.LoadAssetAudio ("voice" + audioName, audioName);
        return a;
    }

    //检查字符串是否有非法字符
    public static string checkZString (string str)
    {
        // The word list is reloaded and split on every call. Trim removes '\r' and spaces, and
        // blank lines are skipped.
        TextAsset ta = Resources.Load<TextAsset> ("dirty_words");
        string[] arr = ta.text.Split ('\n');
        for (int i = 0; i < arr.Length; i ++) {
            string fa = arr [i].Trim ();
            if (fa.Length < 1) {
                continue;
            }
            // This is a plain substring match, so a listed word inside a longer word also matches.
            // The first match returns a message built from the untrimmed line, and no match
            // returns null.
            if (str.IndexOf (fa) != -1) {
                return "操作失敗,含有違禁字:" + arr [i];
            }
        }
        return null;
    }
}
