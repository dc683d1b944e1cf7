/*
 * Static map layout settings, box resource paths, and a row-major conversion from a flat cell
 * index to a world position.
 */
using UnityEngine;

public static class Config
{
    public static float width = 128;  //加载地图时，格子的宽高，单位
    public static float height = 128;

    public static string lockBoxPath="tile/box/lockBox";//带锁的宝箱
    public static string normalBoxPath="tile/box/Box";//普通宝箱

    //获得2维索引 ，行号*列数+列号=一唯一索引
    public static Vector3 getPosByIndex(int index, int row, int col)
    {
        // With col 5, index 7 gives r 1 and c 2, which makes position (256, -128, 0), so each
        // later row sits lower on the y axis.
        int r = index / col;
        int c = index % col;
        return new Vector3(c * width, -r * height, 0);
    }
}
