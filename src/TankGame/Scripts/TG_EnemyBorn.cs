using UnityEngine;
using DG.Tweening;

/// <summary>
/// 敌机出生的类
/// </summary>
public class TG_EnemyBorn : MonoBehaviour
{
    /// <summary>
    /// 记录了每一波的信息
    /// </summary>
    [System.Serializable]
    public class RoundInfo
    {
        /// <summary>
        /// 记录了每一波每一个敌机的生成延时
        /// </summary>
        [System.Serializable]
        public class SpawnInfo
        {
            public GameObject enemy;
            public float oneWellendelayTime;
        }
        /// <summary>
        /// Each round holds one spawn entry, not a list.
        /// </summary>
        public SpawnInfo Spawns;

        public float eachWellenDelyTime;
        public int MaxEnemyNum;
    }

    /// <summary>
    /// Set in the Inspector; the nested classes need System.Serializable for Unity to show and save
    /// their fields.
    /// </summary>
    public RoundInfo[] SpawnRounds;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
