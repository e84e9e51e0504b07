/*
 * Holds an object on the X=0 plane in LateUpdate, after other updates have moved it. Depending on
 * type, it also matches the object's rotation to its parent's forward direction projected onto
 * that plane.
 */
using UnityEngine;

public class CharacterStayInDimension : MonoBehaviour
{

    public enum Type
    {
        position,
        rotation,
        positionAndRotation,
    }
    public Type type;
    void LateUpdate()
    {
        if (type == Type.position || type == Type.positionAndRotation)
        {
            //X position is for dimension
            transform.position = new Vector3(0, transform.position.y, transform.position.z);
        }

        if (type != Type.rotation && type != Type.positionAndRotation)
            return;

        // Requires a parent. The parent's forward direction has its X component removed, so the
        // object faces the same way within the YZ plane.
        transform.rotation = Quaternion.LookRotation(new Vector3(0, transform.parent.forward.y,
                                                    transform.parent.forward.z));
    }
}
