/*
 * Plain data for one monster record, held as public get/set properties with no logic; most numbers
 * are int, a few are float, and ids, name and Skills are strings.
 */
using UnityEngine;
using LitJson;

public class Monsters
{
    public int shengming { get; set; }
    public int mofa { get; set; }
    public int level { get; set; }
    public string userMoId { get; set; }
    public string name { get; set; }
    public int liliang { get; set; }
    public int moli { get; set; }
    public int minjie { get; set; }
    public int sAttack { get; set; }
    public int sHujia { get; set; }
    public int sFakang { get; set; }
    public int speed { get; set; }
    public string Skills { get; set; }
    /// <summary>
    /// liliangAdd, moliAdd and minjieAdd are float, while the liliang, moli and minjie values above
    /// them are int.
    /// </summary>
    public float liliangAdd { get; set; }
    public float moliAdd { get; set; }
    public float minjieAdd { get; set; }
    public string mid { get; set; }
    public string zhongzu { get; set; }
    public int exp { get; set; }
    public int needExp { get; set; }
    public int baoji { get; set; }
    /// <summary>
    /// isBY, canRest and jinJie are strings, not bool, so any check on them compares text.
    /// </summary>
    public string isBY { get; set; }
    public int pkPostion { get; set; }
    public int lingQi { get; set; }
    public int teGong { get; set; }
    public string byColor { get; set; }
    public int huiGen { get; set; }
    public string xingGeId { get; set; }
    public int akJhValue { get; set; }
    /// <summary>
    /// pingJia, czLv and baojish are floats; the other stat values in this class are int.
    /// </summary>
    public float pingJia { get; set; }
    public float czLv { get; set; }
    public float baojish { get; set; }
    public int canJPCount { get; set; }
    public string canRest { get; set; }
    public string jinJie { get; set; }
    public int pkValue { get; set; }
    public int canJY { get; set; }
    
}
