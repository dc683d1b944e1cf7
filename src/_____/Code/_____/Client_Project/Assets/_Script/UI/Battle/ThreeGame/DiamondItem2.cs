using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain data holder for a tile's id and grid position.
/// </summary>
public class DiamondItem2
{
    public int diamondId;
    public int rowIndex;
    public int colIndex;

    public DiamondItem2()
    {

    }
}
