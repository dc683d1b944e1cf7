/*
 * Shows a guide panel with an opening sound and stores a callback; closing hides the panel, runs
 * the callback once and then clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;  

public class Guide : MonoBehaviour
{
    public Text explain;
    private Action action;
    public void showGuide(Action a)
    {
        gameObject.SetActive(true);
        action = null;
        action = a;
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_OPEN, false);
    }
 
    public void closeGuide()
    {
        gameObject.SetActive(false);
        if(action!=null)
        {
            action();
        }
        action = null;
    }

    
}
