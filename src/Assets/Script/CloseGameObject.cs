/*
 * Hides a given GameObject, either at once or after firing its Animator's "close" trigger and
 * waiting 0.2 seconds; closeGM also plays UM's close sound first. The delayed hide runs as a
 * coroutine hosted on UM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CloseGameObject : MonoBehaviour {

    public UIUtilManager UM;

    public void closeGmNotAnim(GameObject gm) {
        gm.SetActive(false);
    }

    public void closeGmDotAudio(GameObject gm) {
        Animator anim = gm.GetComponent<Animator>();
        if (anim != null)
        {
            Debug.Log("11");
            anim.SetTrigger("close");
            // The coroutine is hosted on UM, so deactivating this object does not stop the pending
            // hide.
            UM.StartCoroutine(WaitAndPrint(0.2f, gm));
        }
        else {
            gm.SetActive(false);
        }
    }

    public void closeGM(GameObject gm) {
        UM.playAudio(UM.audioManager.b_CLOSE, false);
        Animator anim = gm.GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("close");
            UM.StartCoroutine(WaitAndPrint(0.2f, gm));
        }
        else {
            gm.SetActive(false);
        }
    }
    IEnumerator WaitAndPrint(float waitTime,GameObject gm)
    {
        yield return new WaitForSeconds(waitTime);
        gm.SetActive(false);
    }
}
