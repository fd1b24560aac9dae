using UnityEngine;

/// <summary>
/// Keeps the camera on its target, looking where the target looks: at its eyes in first person,
/// behind and above it in third person.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Vector3 firstPersonOffset = new Vector3(0, 0.5f, 0);
    public Vector3 thirdPersonOffset = new Vector3(0, 2, -4);
    private Transform target;
    private bool firstPerson = true;

    public void setTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void changePerspective()
    {
        firstPerson = !firstPerson;
    }

    void LateUpdate()
    {
        if (target == null) { return; }
        // The offset turns with the target, so it stays above its head when gravity is flipped.
        transform.position = target.position + target.TransformDirection(firstPerson ? firstPersonOffset : thirdPersonOffset);
        transform.rotation = target.rotation;
    }
}
