/// <summary>
/// 地图事件类型：对话配置里的 action 编号，由 UiImageCrl.DealWith 执行
/// 0 表示没有事件，负数留给 TaskNPC 的选项
/// </summary>
public class EventType
{
    //生成宝箱
    public const int BORNBOX = 1;
    //不能再对话
    public const int CANTTALK = 2;
    //可以对话
    public const int CANTALK = 3;
    //怪物消失
    public const int DISAPPER = 4;
    //通行之门
    public const int PASSOFFGO = 5;
    //生成传送
    public const int GENERATESENDOFF = 6;
    //地图设置死亡
    public const int KILLBYMAP = 7;
    //龙吼
    public const int LOONGHOU = 8;
    //龙死亡
    public const int LOONGDIE = 9;
    //挑战确认
    public const int BEFOREPK = 10;
    //地图震动
    public const int ROCKMAP = 11;
    //判断匕首
    public const int JUDGEDAGGER = 12;
    //恢复所有石头
    public const int RECOVERYALLSTONE = 13;
    //创建传送
    public const int CREATTRANSFER = 14;
}
