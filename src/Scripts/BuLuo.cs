/*
 * Checks the player's level before opening the tribe panel, then shows one of its two views; the
 * open, close and exit methods pass their objects to the shared UIUtilManager.
 */
using UnityEngine;

public class BuLuo : MonoBehaviour {
    private UIUtilManager UM;
    public GameObject inbuluo, notBuluo;
    private void Awake()
    {
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
        // A level text such as "7" shows the message and destroys this panel.
        if (int.Parse(UM.level.text) < 8)
        {
            UM.messageRect.showMessage("食物鏈到達8段后開啟部落！");
            Destroy(gameObject);
            return;
        }

    }
    private void OnEnable()
    {
        if (UM.blId == "0")
        {
            notBuluo.SetActive(true);
        }
        else
        {
            inbuluo.SetActive(true);
        }
    }
    public void closeGm(GameObject gm)
    {
        UM.closeGmScritp.closeGM(gm);

    }
    public void openGm(GameObject gm)
    {

        UM.showGmScritp.showGM(gm);
    }
    public void exit()
    {
        UM.destroyGm(gameObject);
    }

}
