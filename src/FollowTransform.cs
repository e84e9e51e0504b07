/*
 * Copies another transform's world position onto this object every frame and leaves its rotation
 * unchanged.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour {
    public Transform transformToFollow;
    void Update () {
        transform.position = transformToFollow.position;
    }
}
