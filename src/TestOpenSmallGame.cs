/*
 * Opens a mini game by loading its prefab from Resources, placing a copy under the window at its
 * local origin and showing the loading screen. The three methods differ only in the resource path
 * they load.
 */
using UnityEngine;

public class TestOpenSmallGame : MonoBehaviour {

	public Transform window;
	
	public void ShowGame()
	{
		GameObject prefab = Resources.Load("Game/EatEnemy") as GameObject;
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab.gameObject);
        // Passing false keeps the instance's local position, rotation and scale rather than its
        // world placement under the new parent.
        obj.transform.SetParent(window, false);
		obj.transform.localPosition = Vector3.zero;
		AppGlobal.UM.loding.showLoding(); 

	}
	public void ShowFlyGame()
	{
		GameObject prefab = Resources.Load("Game/FlyGame") as GameObject;
		GameObject obj = (GameObject) UnityEngine.Object.Instantiate(prefab.gameObject);
		obj.transform.SetParent(window, false);
		obj.transform.localPosition = Vector3.zero;
        AppGlobal.UM.loding.showLoding();
	}

	public void ShowTankeGame()
	{
		GameObject prefab = Resources.Load("Game/TankGame") as GameObject;
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab.gameObject);
		obj.transform.SetParent(window, false);
		obj.transform.localPosition = Vector3.zero;
        AppGlobal.UM.loding.showLoding();

	}
}
