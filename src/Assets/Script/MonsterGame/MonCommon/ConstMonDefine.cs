/*
 * Shared constants: tag strings, a fixed step of 0.016 that enemy cooldown counters add per call,
 * and scale factors for size and bullet speed.
 */
using UnityEngine;

public class ConstMonDefine
{
    public const string enemyTag = "Enemy";
    public const string bulletTag = "MBullet";
    public const string playerTag = "Player";
    public const string sunShield = "SunShield";
    public const string followMissle = "followMissle";
    public const float timeInteval = 0.016f;
    public const float scale = 0.6f;
    public const float bulletSpeedScale = 0.4f;
    public const float extraSpeed = 1f;
}
