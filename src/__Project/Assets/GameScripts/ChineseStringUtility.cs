/*
 * Converts Chinese text between simplified and traditional forms through EncodeRobert. Null or
 * whitespace-only input becomes an empty string before conversion.
 */
using UnityEngine;
using EncodeMy;
public static class ChineseStringUtility  
{
    /// <summary>  
    /// 转换为简体中文  
    /// </summary>  
    public static string ToSimplified(string str)
    {
		EncodeRobert t = new EncodeRobert();
        if (str == null || str.Trim() == string.Empty) { str = string.Empty; }
        return t.SCTCConvert(ConvertType.TC, ConvertType.SC, str);
    }

    /// <summary>  
    /// 转换为繁体中文  
    /// </summary>  
    public static string ToTraditional(string str)
    {
		EncodeRobert t = new EncodeRobert();
        if (str == null || str.Trim() == string.Empty) { str = string.Empty; }
        str = t.SCTCConvert(ConvertType.SC, ConvertType.TC, str);
		// After conversion, a few fixed substitutions are applied, including 元 to NT$, so currency
		// text changes as well.
		str=str.Replace("元","NT$");
		str=str.Replace("游","遊");
		str=str.Replace("头","頭");
		str=str.Replace("鉆","鑽");
		str=str.Replace("充","儲");
		return str;
    }
}
