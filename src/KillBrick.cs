/*
 * When a collider tagged brick leaves this box trigger, its Brick component starts the no-collide
 * countdown.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class KillBrick : MonoBehaviour
{
   

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("brick"))return;
        other.GetComponent<Brick>().DisableBrick();
    }
}
