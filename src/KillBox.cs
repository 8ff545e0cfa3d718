/*
 * A trigger volume that calls PlayerController.Instance.Dead when the controlled PlayerPawn
 * enters; uncontrolled bodies are ignored.
 */
using UnityEngine;

public class KillBox : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<PlayerPawn>() != null && other.gameObject.GetComponent<PlayerPawn>().isControlled){
            PlayerController.Instance.Dead();
            return;
        }
    }

}
