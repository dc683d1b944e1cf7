/// <summary>
/// Map tile that ignores move-in, saves only its original tile data as JSON, and reports itself as
/// an unused box.
/// </summary>
public class UnusedBox : UiImageCrl {
    public override void moveIn(bool isBorn)
    {
        
    }

	public override string getDesJson ()
	{
		// Saves no extra state, only the original tile data.
		LitJson.JsonData data = getOriginalTileData();
		return data.ToJson();
	}

	public override void decodeJson (string json)
	{
		base.decodeJson(json);
	}

	public override bool isUnusedBox ()
	{
		return true;
	}
}
