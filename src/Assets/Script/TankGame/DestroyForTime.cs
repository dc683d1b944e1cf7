using UnityEngine;

public class DestroyForTime : MonoBehaviour
{
    public float time=2;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, time);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
