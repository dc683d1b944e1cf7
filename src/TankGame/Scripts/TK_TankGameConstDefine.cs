using UnityEngine;

/// <summary>
/// Tag标记的类
/// </summary>
public class TankConstDefine  {

    /// <summary>
    /// 障碍物石头的Tag
    /// </summary>
    public static string StoneTag = "ObstacleStone";
    /// <summary>
    /// 障碍物树叶的Tag
    /// </summary>
    public static string LeafTag = "ObstacleLeaf";
    /// <summary>
    /// 障碍物铁块的Tag
    /// </summary>
    public static string febbrumTag = "Ferrum";
    /// <summary>
    /// 障碍物地图边界的Tag
    /// </summary>
    public static string rectTag = "Rect";

    /// <summary>
    /// 玩家坦克的Tag
    /// </summary>
    public static string playerTag = "Player";
    /// <summary>
    /// 敌人坦克的Tag
    /// </summary>
    public static string enemyTag = "Enemy";

    /// <summary>
    /// 守护者的Tag
    /// </summary>
    public static string baseTag = "Base";
}
