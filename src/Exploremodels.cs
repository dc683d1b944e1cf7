/*
 * Plain data holders for exploration content: special events, talk lines, tasks, map events and
 * altars. They mix public fields with auto-properties and carry no behaviour.
 */
using UnityEngine;
public class SpecialEvent {
	public int id;
	public string eventType;
	public int createIndex;
	public string content;
}
public class ExploreTalkModel
{
	public int id { get; set; }
	public int type;
	public string call { get; set; }
	public string action { get; set; }
	public string content;
	public string voice { get; set; }
}

public class TaskModel
{
	public int id { get; set; }
	public int type;
	public int content1;
	public int content2;
    public int content3;
    public int content4;
    public int count { get; set; }
    public string wp { get; set; }
}

public class EventModel
{
	public int mapLayer;
	public int index;
	public int type;
	public string content;
	public int late;
	public string content2;
}

public class AltarModel
{
	public int id;
	public int type;
	public int content;
	public int count;
	public int place;
	public string obj;
	public int hide;
}
