/*
 * A trigger pickup that passes itself to UIManager the first time the controlled PlayerPawn
 * enters. The used flag blocks repeat prompts, and UIManager later swaps LivingBody for
 * InfectedBody by id.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public GameObject LivingBody;
    public GameObject InfectedBody;
    public int id;
    bool used = false;
    private void OnTriggerEnter(Collider other)
    {
        if(used)
            return;

        if (other.gameObject.GetComponent<PlayerPawn>() != null && other.gameObject.GetComponent<PlayerPawn>().isControlled)
        {
            UIManager.Instance.ColectableCoice(this);
            used = true;
            return;
        }
    }


}
