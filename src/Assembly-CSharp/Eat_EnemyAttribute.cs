/*
 * Plain data holder for one enemy's size, score, grade, level, speed and directions.
 */
using UnityEngine;

[SerializeField]
public class Eat_EnemyAttribute
{
    public float sizeRatio;
    public string score;
    public int Grade;
    public int level;
    public float Speed;
    public int runSide;
    public int lookSide;
}
