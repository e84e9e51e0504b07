using UnityEngine;

public class PartRenderer : MonoBehaviour
{
    public Transform[] transforms;

    LineRenderer line;

    Material startMat;
    // Start is called before the first frame update
    void Start()
    {
        line = GetComponent<LineRenderer>();

        // One line point per transform. The count is set only here.
        line.positionCount = transforms.Length;
        startMat = line.sharedMaterial;
        // Draws once in Start so the line is already in place on the first frame.
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        for(int i = 0; i < transforms.Length; i++)
        {
            // Points are drawn on the x = 0 plane whatever the bones' real x is.
            line.SetPosition(i, new Vector3(0, transforms[i].position.y, transforms[i].position.z));
        }
        line.enabled = true;
    }
}
