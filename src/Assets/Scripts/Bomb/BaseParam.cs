using UnityEngine;

public enum BombGirdType
{
    Wall,
    Gird,
}
public enum ObjectType
{
    Enemy,
    Reward,
    Protect,
    Accelerate
}
public enum BrickType
{
    ENone,
    Brick,
    Grass,
    Ferrum,
    Water
}
public enum EnemyType
{
    Enemy1,
    Enemy2,
    Enemy3,
    Enemy4,
}
/// <summary>
/// 道具类型
/// </summary>
public enum PropType
{
    ShotBullet,
    PenetrateBullet,
    MultipleBullet,
    StoneProp,
    LeafProp,
    HpProp,
    SpeedProp,
    BaseHpProp
}
/// <summary>
/// 子弹类型
/// </summary>
public enum BulletType {
    Normal,//普通
    Shot,//速射
    Penetrate,//穿透
    Multiple,//多弹头
    Cut,//割裂
    Bomb,//爆破
    Black = Normal//敌方坦克的普通子弹（EnemyTank）
}
public enum GameStates
{
    Run,
    Pause,
    Stop,
    GameStart = Run,//EatPlayer、Eat_EnemyControl：游戏进行中
    Start = Run//MapMove：游戏进行中
}
public enum TankDirection
{
    Up,
    Down,
    Left,
    Right,
}
public enum TankState
{
    None, Up, Down, Left, Right,
}
public enum PropsType
{
    Accelerate, AddScore, AddSize
}

public enum WallSide { Up, Down, Left, Right };

public enum BornSide { Left, Right };

public enum MoveState { mapMoving, playerMoving };


public enum Bomb_State {
    Idle, //Idle
    Walk, //Walk
    Dead, //Dead
    Skill//Skill
}
public enum Bomb_Direction {
    UP,//上
    DOWN,//下
    LEFT,//左
    RIGHT//右
}
/// <summary>
/// 打炸弹 道具
/// </summary>
public enum BombPropType { 
    BombCount = 2,//炸弹数量
    BombPowDis,//炸弹威力距离
    BombSpeed,//炸弹走路速度
}
/// <summary>
/// 怪物类型
/// </summary>
public enum bombEnemyType {
    Normal,//普通怪物
    Bomb,//爆炸怪
    HighSpeed,//高速走怪（加强版）
    Shoot,//会打子弹的怪
    Boss1,//boss
    PassWall,//过墙怪
    Boss2,//boss2
    Accelerate,//加速怪
}
/// <summary>
/// 图片类型
/// </summary>
public enum ImageType {
    Skill,//技能
    Prop,//道具
    New,//新怪物
}


public enum SnakeDir
{
    None,
    Up,
    Left,
    Down,
    Right,
}
public enum SnakeType
{
    Body,//身体
    Head,//头
    None,//空地
    Food//道具
}
public enum SnakeGameState
{
    Normal,
    Dead
}

public enum MBulletType
{
    None,//无子弹状态
    Normal,//初始状态
    Moon,//追踪子弹
    Shot,//速射
    Penetrate,//穿透
    Circle,//圆形子弹队列
    BossType//Boss专属子弹
}
public enum MMonster
{
    MonNormal = 1,//普通怪物
    MonCurve = 2,//会拐弯怪物
    MonFollow = 3,//3会追踪怪物
    MonShoot = 4,//4会射击怪物
    MonBoss = 5,//5首领
    MonAcc = 6,//会加速怪物
}
/// <summary>
/// 道具类型
/// </summary>
public enum MPropType
{
    Normal = 1,//普通增星道具
    Moon = 2,//增加星星道具
    Shot = 3,//速射道具
    Penetrate = 4,//穿透道具
    CircleBullet = 5,//圆形子弹道具
    SunShield = 6,//太阳保护罩
}
/// <summary>
/// 玩家的运动方向
/// </summary>
public enum MonDir
{
    Up = 0,
    Left = 1,
    Down = 2,
    Right = 3
}
/// <summary>
/// 怪物运动状态
/// </summary>
public enum MMoveState
{
    Walk,
    Idle,
    Skill,
    Dead,
    Alive = Walk//MShootEnemy：活着走动
}
public delegate void ResultEvent(GameObject go);
