/*
 * When this object is destroyed, every Rigidbody in rocksToActivate stops being kinematic, so
 * physics starts moving it.
 */
using UnityEngine;

public class ZedOnDestroyActivateRocks : MonoBehaviour
{
    public Rigidbody[] rocksToActivate;
    void OnDestroy()
    {
        foreach (Rigidbody rb in rocksToActivate)
        {
            rb.isKinematic = false;
        }
    }
}
