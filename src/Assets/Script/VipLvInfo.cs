/*
 * Plain data: a VIP level, its needRmb value and a des string.
 */
using UnityEngine;
using LitJson;

public class VipLvInfo
{
    public int vipLevel { get; set; }
    public int needRmb { get; set; }
    public string des { get; set; }
}
