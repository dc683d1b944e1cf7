/*
 * Scrolls one of two background pieces left while the game runs, moving it 2585 units past its
 * partner when it crosses a left limit or sits right of the partner, so the pair tiles endlessly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapMove : MonoBehaviour
{
    public GameObject otherMap;
    public float speed = 5.0f;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(RefreshPos());
    }

    // Update is called once per frame
    void Update()
    {
        if (FlyPlayerController.Instance.gameStates == GameStates.Start)
        {
            transform.Translate(Vector3.left * speed * Time.deltaTime);
        }

    
        // -2348+256 is -2092; at or below that x, this piece is placed 2585 units right of the
        // other one.
        if (transform.localPosition.x <= (-2348+256))
        {
            transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585 , 0,0);
        } 
    }

    public void Accelerate(float AddSpeed, float KeepTime)
    {
        // Only 80% of the requested extra speed is added, and BackTime removes that same reduced
        // amount after KeepTime seconds.
        speed += AddSpeed * 0.8f;
        if (transform.localPosition.x>otherMap.transform.localPosition.x)
        {
            transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585, 0, 0);
        }
        StartCoroutine(BackTime(AddSpeed * 0.8f, KeepTime));
    }

    IEnumerator BackTime(float addSpeed, float keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        speed -= addSpeed;
    }

    IEnumerator RefreshPos()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // Every half second, a piece found right of its partner is set back to exactly 2585
            // units past it.
            if (transform.localPosition.x> otherMap.transform.localPosition.x)
            {
                transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585, 0, 0);
            }
        }
        
    }
}
