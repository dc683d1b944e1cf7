/*
 * Describes one prop type: its id, name, type, the description shown in the use dialog, the effect
 * played on use and the message shown when a directional use finds no target. The stats hp, mp,
 * atk and defend are encrypted once in the constructor and decrypted as strings on every getter
 * call. Potion use parses getHp and getMp as integers, so those two need numeric text.
 */
using UnityEngine;

public class PropInfo
{
    public string id;
    /// <summary>
    /// 名称
    /// </summary>
    public string name;
    public string type;
    public string des;
    public string eff;
    public string exception;
    private string hp;
    private string mp;
    private string atk;
    private string defend;
    
    /// <summary>
    /// The stat strings are encrypted as passed in, without any numeric check, so any parsing
    /// happens in the callers.
    /// </summary>
    public PropInfo(string id, string name, string type, string description,string eff,string exception,
         string hp, string mp, string atk, string defend)
    {
        this.id = id;
        this.name = name;
        this.type = type;
        this.des = description;
        this.eff = eff;
        this.exception = exception;
        this.hp = JHCodeUtil.Encrypt(hp, "YOUR_ENCRYPTION_KEY");
        this.mp = JHCodeUtil.Encrypt(mp, "YOUR_ENCRYPTION_KEY");
        this.atk = JHCodeUtil.Encrypt(atk, "YOUR_ENCRYPTION_KEY");
        this.defend = JHCodeUtil.Encrypt(defend, "YOUR_ENCRYPTION_KEY");
    }
 
    public string getHp()
    {
        return JHCodeUtil.Decrypt(hp, "YOUR_ENCRYPTION_KEY");
    }
    public string getMp()
    {
        return JHCodeUtil.Decrypt(mp, "YOUR_ENCRYPTION_KEY");
    }
    public string getAtk()
    {
        return JHCodeUtil.Decrypt(atk, "YOUR_ENCRYPTION_KEY");
    }
    public string getDefend()
    {
       return JHCodeUtil.Decrypt(defend, "YOUR_ENCRYPTION_KEY");
    }
}
