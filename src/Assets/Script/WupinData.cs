/*
 * Plain data for one item record, held as public get/set properties with no logic: ids and text
 * are strings, and stats, prices and counts are numbers.
 */
using UnityEngine;
using LitJson;

public class WupinData

{

    public string uWpId { get; set; }
    public string wpId { get; set; }
    public string iconId { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string type { get; set; }
    public int liliang
    {
        get;
        set;
    }
    public int moli { get; set; }
    public int minjie { get; set; }
    public int attack { get; set; }
    public int hujia { get; set; }
    public int fakang { get; set; }
    public int speed { get; set; }
    public string skils { get; set; }
    public int shengming { get; set; }
    public int baoji { get; set; }
    public int mofa { get; set; }
    public string guaiWuId { get; set; }
    public int gouMaiGod { get; set; }
    /// <summary>
    /// count and wpLevel are plain ints with no range checks, so zero or negative values pass
    /// through unchanged.
    /// </summary>
    public int count { get; set; }
    public int wpLevel { get; set; }
    public int teGong { get; set; }
    /// <summary>
    /// xixue and baojish are the only float fields; every other numeric value here is an int.
    /// </summary>
    public float xixue { get; set; }
    public int akJhValue { get; set; }
    public int lingQi { get; set; }
    public float baojish { get; set; }
}
