/*
 * Each frame, turns the ball's anchored position into a map grid cell. Once it is in a cell other
 * than startIndex, a killable creature there is killed, the player's cell takes damage, and a
 * barrier stops the ball. Each case plays an effect and then destroys the ball.
 */
using UnityEngine;

public class MagicBall : MonoBehaviour
{
	public int startIndex;
    public string damage;
	void Update()
	{
		if (Explore.Instance == null || Explore.Instance.mapInfo == null)
			return;

        RectTransform tf = (RectTransform)transform;
        if (tf.anchoredPosition.y > 0 || tf.anchoredPosition.x < 0)
            return;

        //row
        int r = (int)(tf.anchoredPosition.y / Config.height);
        r = Mathf.Abs(r);
        //col
        int c = (int)(tf.anchoredPosition.x / Config.width);
        c = Mathf.Abs(c);

        if (r >= Explore.Instance.mapInfo.map_Row || c >= Explore.Instance.mapInfo.map_Col)
            return;

        int index = r * Explore.Instance.mapInfo.map_Col + c;

        // Ignores the cell the ball was fired from.
        if (index == startIndex)
            return;


        UiImageCrl monCrl = Explore.Instance.mapInfo.getCanKillMons(index);

        if (monCrl != null)
        {
            Explore.Instance.mapInfo.ShowEffect("mofaBromb", monCrl.transform.parent);
            Explore.Instance.mapInfo.RockObject(monCrl.transform);
            ((MonEvent)monCrl).KillToDeath();

            AppGlobal.UM.playAudio(Explore.Instance.attackAudio);
            Destroy(gameObject);
            return;
        }

        if (index == playerMzgMove.instance.getIndex())
        {
            Explore.Instance.mapInfo.ShowEffect("mofaBromb", playerMzgMove.instance.transform);
            Explore.Instance.mapInfo.RockMap(4, 0.025f);
            Explore.Instance.RedShady();
            AppGlobal.UM.playAudio(Explore.Instance.attackAudio);
            // The damage string is converted by playerMzgInfo.getValueByStr and passed to addHp as
            // is.
            int value = playerMzgInfo.getValueByStr(damage);
            Debug.Log(value);
            Explore.Instance.addHp(value);
            Destroy(gameObject);
            return;
        }

        if(Explore.Instance.mapInfo.isBarrier(index))
        {
            Explore.Instance.mapInfo.ShowEffect("ballDie", transform.parent,transform.position);
            Destroy(gameObject);
            return;
        }

    }
}
