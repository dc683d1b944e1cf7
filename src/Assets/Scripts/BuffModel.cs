/*
 * Unity component that holds a table of BuffData entries keyed by string.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffModel : MonoBehaviour {

	/// <summary>
	/// Starts empty; Add throws on a duplicate key, while indexer assignment replaces the entry.
	/// </summary>
	public Dictionary<string, BuffData> buffs = new Dictionary<string, BuffData> ();
}
