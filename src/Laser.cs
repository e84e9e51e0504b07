/*
 * Draws a beam from startRaycastPoint along its right axis to the first raycast hit within
 * maxLaserDistance. With no hit, endLaser sits maxLaserDistance along its parent's x axis.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    public LineRenderer laserbeam;

    public Transform startRaycastPoint, endLaser;

    RaycastHit hit;

    public float maxLaserDistance;

    Ray ray;

    void Update()
    {
        ray = new Ray(startRaycastPoint.position, startRaycastPoint.right);

        if (Physics.Raycast(ray, out hit, maxLaserDistance))
        {
            endLaser.transform.position = hit.point;
        }
        else
        {
            endLaser.transform.localPosition = new Vector3(maxLaserDistance, 0, 0);
        }

        laserbeam.SetPosition(0, startRaycastPoint.position);
        laserbeam.SetPosition(1, endLaser.position);
    }
}
