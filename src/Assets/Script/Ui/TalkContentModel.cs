/*
 * Data for one dialogue line: speaker, text, side and voice key.
 */
using UnityEngine;

public class TalkContentModel  {

    public string headId;
    public string nickName;
    public string content;
    public bool isLeft;

    //台詞配音
    public string Dubbing;//用于播放語音
}
