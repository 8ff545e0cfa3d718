/*
 * Slides the object toward its parent's origin each frame, closing 1 - exp(-0.6 * deltaTime) of
 * the gap, so the speed doesn't depend on frame rate.
 */
using UnityEngine;

public class MushroomUpdate : MonoBehaviour
{
    public Vector3 initOffset;

    private Vector3 targetPosition;

    private float facSpeed = 0.6f;

    void Start()
    {
        targetPosition = transform.position - initOffset;
    }

    void Update()
    {
        float t = 1f - Mathf.Exp(-facSpeed * Time.deltaTime);

        transform.localPosition = Vector3.Lerp(
            transform.localPosition,
            Vector3.zero,
            t
        );
    }
} 
