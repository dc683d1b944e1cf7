/*
 * Plain data for a friend entry; level and vipLevel are strings here, while VipLvInfo keeps
 * vipLevel as an int.
 */
using UnityEngine;
using LitJson;

public class FriendInfo
{
    public string userId { get; set; }
    public string nickName { get; set; }
    public bool isFriend { get; set; }
    public string headId { get; set; }
    public string level { get; set; }
    public string vipLevel { get; set; }
}
