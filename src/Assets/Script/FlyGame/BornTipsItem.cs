using UnityEngine;

public class BornTipsItem : MonoBehaviour
{
    public Transform enemyPos;
    private Vector3 newPos = new Vector3(0, -5, 0);
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, 2.7f);
    }

    // Update is called once per frame
    void Update()
    {
        if (enemyPos==null)
        {
            Destroy(gameObject);
            return;
        }
        newPos.x = enemyPos.localPosition.x;
        transform.localPosition = newPos;
    }
}
