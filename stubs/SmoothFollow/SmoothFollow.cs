// Stand-in for the standard-assets SmoothFollow camera script: eases behind and above its target in LateUpdate.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10f;
    public float height = 5f;
    public float heightDamping = 2f;
    public float rotationDamping = 3f;

    void LateUpdate()
    {
        if (target == null) return;

        float wantedAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;
        float t = Mathf.Clamp01(Time.deltaTime * rotationDamping);
        float angle = Mathf.LerpAngle(transform.eulerAngles.y, wantedAngle, t);
        float y = Mathf.Lerp(transform.position.y, wantedHeight, Mathf.Clamp01(Time.deltaTime * heightDamping));

        Vector3 pos = target.position - Quaternion.Euler(0f, angle, 0f) * Vector3.forward * distance;
        pos.y = y;
        transform.position = pos;
        transform.LookAt(target);
    }
}
