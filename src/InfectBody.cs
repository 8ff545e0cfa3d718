/*
 * Trigger that, when the controlled pawn enters, flags that pawn's MyceliumSpawner to lay
 * infecting patches, calls OnInfect on the linked pawn and leaves its parent; leaving the trigger
 * clears the flag.
 */
using UnityEngine;

public class InfectBody : MonoBehaviour
{
    public PlayerPawn pawn;

     private void OnTriggerEnter(Collider other)
     {
         // Only the controlled body infects; a collider without a PlayerPawn is passed over.
         if(other.TryGetComponent(out PlayerPawn otherPawn) && otherPawn.isControlled)
         {
             // Infect
             other.gameObject.GetComponent<MyceliumSpawner>().infectingAnimal = true;
             pawn.OnInfect();
             // With no parent, this object keeps its world position instead of moving with the
             // former parent.
             transform.parent = null;
         }
     }

     private void OnTriggerExit(Collider other)
     {
         if(other.TryGetComponent(out PlayerPawn otherPawn) && otherPawn.isControlled)
         {
             other.gameObject.GetComponent<MyceliumSpawner>().infectingAnimal = false;
         }
     }
}
