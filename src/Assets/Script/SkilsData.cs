/*
 * Groups a skill's fields as public string properties, so every value, mp and jiLv included, is
 * kept as text.
 */
using UnityEngine;
using LitJson;

public class SkilsData

{
    public string id { get; set; }
    public string name { get; set; }
    public string race { get; set; }
    public string description { get; set; }
    public string mp { get; set; }
    public string jiLv { get; set; }
    public string shiji { get; set; }
    public string zhongzu { get; set; }
    public string isZhuDong { get; set; }

}
