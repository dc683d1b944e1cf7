/*
 * A plain record of a monster's layer, index, image id and name, with its id stored encrypted.
 */
using UnityEngine;
using UnityEngine.UI;

//怪物
public class MonInfo
{
    /// <summary>
    /// Only ever holds the encrypted form, since the constructor assigns through the setter and
    /// each read decrypts.
    /// </summary>
    private string _id;
    public int layerIndex;
    public int index;
    public string imageid;
    public string mName;

    public MonInfo(string id, int layerIndex, int index, string imageid, string mName)
    {
        this.id = id;
        this.layerIndex = layerIndex;
        this.index = index;
        this.imageid = imageid;
        this.mName = mName;
    }

    //id
    public string id
    {
        get { return JHCodeUtil.Decrypt(_id, "1567864564688787"); }
        set { _id = JHCodeUtil.Encrypt(value, "1567864564688787"); }
    }
}
