using UnityEngine;

public class destroyMe : MonoBehaviour
{
    private float timer;
    public float deathtimer = 10;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        // The timer only advances while the component is enabled; the default is 10 s.
        if (timer >= deathtimer)
        {
            Destroy(this.gameObject);
        }
    }
}
