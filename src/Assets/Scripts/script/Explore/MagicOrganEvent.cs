/*
 * A rotating launcher tile. Start turns the image to match dir and encrypts damage. Triggering
 * offers two choices: shoot spawns a MagicBall carrying this index and the decrypted damage and
 * sends it along dir, while rotate steps dir by one and turns the image. dir and damage are kept
 * in the tile JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MagicOrganEvent : UiImageCrl
{
    public Image image;

    //魔力球
    public MagicBall magicBallPre;

    /// <summary>
    /// The current rotate tween, kept so it can be killed before a new one starts.
    /// </summary>
    private Tweener tw;
    /// <summary>
    /// Valid values are 1 to 4: 1 is 0° moving +x, 2 is -90° moving -y, 3 is -180° moving -x, and 4
    /// is -270° moving +y. Any other value gives rotation 0 and no movement.
    /// </summary>
    public int dir = 1;

    public string damage = "0";

    public string Damage
    {
        get { return JHCodeUtil.Decrypt(damage, "1567864564688787"); }
    }

    public void Start()
    {
        base.Start();
        image.transform.rotation = Quaternion.Euler(new Vector3(0, 0, getRotatonByDir()));
        // Must run only once per load, since Damage decrypts exactly one layer.
        damage = JHCodeUtil.Encrypt(damage, "1567864564688787");
    }

    public override void moveIn(bool isBorn)
    {
    }

    public override void TriggerEvent()
    {
        List<Action> listAction = new List<Action>();
        listAction.Add(shoot);
        listAction.Add(rotate);

        List<string> listStr = new List<string>();
        listStr.Add("釋放火球");
        listStr.Add("旋轉攻擊方向");

        // The two lists line up by position, so the first label goes with shoot and the second
        // with rotate.
        Explore.getExdialogLayer(Explore.Instance.getUILayer()).showManyChoice("你要怎么使用它呢", listAction, listStr);
    }

    public void shoot()
    {
        // The ball is parented to the game layer with worldPositionStays false, then placed in
        // world space half a unit above this tile.
        MagicBall ball = Instantiate<MagicBall>(magicBallPre, Explore.Instance.mapInfo.getGameLayer(), false);
        ball.transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
        ball.startIndex = index;
        ball.damage = Damage;
        ball.transform.rotation = Quaternion.Euler(new Vector3(0, 0, getRotatonByDir()));
        // A relative move of 10 tile widths over 2 seconds at linear speed; for example,
        // Config.width 1 moves it 10 units.
        ball.transform.DOBlendableLocalMoveBy(getMoveVecByDir(), 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            Explore.Instance.mapInfo.ShowEffect("ballDie", ball.transform.parent, ball.transform.position);
            // Only the ball's particle system is stopped here; the ball object is left as it is.
            ball.GetComponentInChildren<ParticleSystem>().Stop();
        });
    }


    //旋轉
    public void rotate()
    {
        // Example: a dir of 4 becomes 5 and wraps back to 1.
        dir++;
        if (dir > 4)
        {
            dir = 1;
        }

        // Killing the previous tween stops quick repeated presses from stacking; the new tween
        // aims at the absolute angle for dir.
        if (tw != null)
        {
            tw.Kill();
            tw = null;
        }

        tw = image.transform.DORotate(new Vector3(0, 0, getRotatonByDir()), 0.5f);
    }


    public override string getDesJson()
    {
        JsonData jsonData = getOriginalTileData();
        jsonData["dir"] = dir;

        // While isRunning() is true the field is encrypted, so the decrypted text is saved
        // instead.
        if (isRunning())
        {
            jsonData["damage"] = Damage;
        }
        else
        {
            jsonData["damage"] = damage;
        }

        return jsonData.ToJson();
    }

    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData jd = JHJsonUtils.getJson(json);
        var jdi = (IDictionary) jd;

        foreach (string key in jdi.Keys)
        {
            switch (key)
            {
                case "dir":
                    dir = JHJsonUtils.optionInt(jd, key);
                    break;
                case "damage":
                    damage = JHJsonUtils.optionString(jd, key);
                    break;
            }
        }
    }

    private int getRotatonByDir()
    {
        int rotation = 0;
        switch (dir)
        {
            case 1:
                rotation = 0;
                break;
            case 2:
                rotation = -90;
                break;
            case 3:
                rotation = -180;
                break;
            case 4:
                rotation = -270;
                break;
        }

        return rotation;
    }


    private Vector3 getMoveVecByDir()
    {
        Vector3 v = Vector3.zero;
        switch (dir)
        {
            case 1:
                v = new Vector3(1, 0, 0) * Config.width * 10;
                break;
            case 2:
                v = new Vector3(0, -1, 0) * Config.width * 10;
                break;
            case 3:
                v = new Vector3(-1, 0, 0) * Config.width * 10;
                break;
            case 4:
                v = new Vector3(0, 1, 0) * Config.width * 10;
                break;
        }

        return v;
    }
}
