/*
 * Activates a target object with its "open" animation and a click sound, and enables UM.animPingBi
 * for 0.2 seconds meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowGameObject : MonoBehaviour {
    public UIUtilManager UM;
    public void showGM(GameObject gm) {
        UM.playBtClickAudio("click");
        gm.SetActive(true);
        Animator anim = gm.GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("open");
        }

       UM.animPingBi.SetActive(true);
        Invoke("closePb",0.2f);
    }

    void closePb() {
        UM.animPingBi.SetActive(false);
    }
}
