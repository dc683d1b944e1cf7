/*
 * Plays a clip after a configurable wait through the shared UIUtilManager, which Start finds on
 * the object named MainCameraUM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PkEffect : MonoBehaviour {

    public AudioClip ac;
    public float wait;
    UIUtilManager UM;
    // Use this for initialization
    void Start () {
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }

    public IEnumerator showAudio() {
        yield return new WaitForSeconds(wait);
        // The shared name list lets only one clip with a given name start within each 0.1 s
        // window; removeAudio clears the mark.
        if (UM.pkEftList.Contains(ac.name)){
            yield break;
        }
        UM.pkEftList.Add(ac.name);
        Invoke("removeAudio", 0.1f);
        UM.playAudio(ac, false);

    }

    void removeAudio() {
        UM.pkEftList.Remove(ac.name);
    }
}
