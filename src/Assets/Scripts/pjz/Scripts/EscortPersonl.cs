/*
 * Moves one escort figure to the right across the screen. Past x = 665, it jumps back to x = -805
 * at a random height and waits 1 to `PersonNum` × 2.5 seconds before moving again. The speed is
 * randomized each time.
 */
using UnityEngine;

public class EscortPersonl : MonoBehaviour
{
	private float speed;
	private float hideTime;
	private bool isMoveing;
	private int PersonNum;

	public void init (Vector2 bornPos, float moveSpeed, float bornTime, int num)
	{
		speed = moveSpeed;
		PersonNum = num;
		hideTime = bornTime;
		transform.localPosition = bornPos;
		if (bornTime <= 0) {
			isMoveing = true;
		} else {
			ReBorn ();
		}
	}
	void Update ()
	{
		if (isMoveing) {
			// The speed is scaled by 60 × frame time, so it means units per frame at 60 fps.
			transform.Translate (Vector2.right * speed * Time.deltaTime * 60f);
		}
		if (transform.localPosition.x > 665) {
			ReBorn ();
		}
		if (!isMoveing) {
			hideTime -= Time.deltaTime;
			if (hideTime <= 0) {
				isMoveing = true;
			}
		}
	}
	void ReBorn ()
	{
		hideTime = Random.Range (1f, PersonNum * 2.5f);
		speed = Random.Range (0.01f, 0.04f);
		transform.localPosition = new Vector2 (-805, Random.Range (-202, 105));
		isMoveing = false;
	}
}
