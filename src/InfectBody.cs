using UnityEngine;

public class InfectBody : MonoBehaviour
{
    public PlayerPawn pawn;

     private void OnTriggerEnter(Collider other)
     {
         // Expects every collider entering this trigger to carry a PlayerPawn. Only the controlled
         // one infects.
         if(other.gameObject.GetComponent<PlayerPawn>().isControlled)
         {
             // Infect
             other.gameObject.GetComponent<MyceliumSpawner>().infectingAnimal = true;
             pawn.OnInfect();
             // Unparents the trigger so it stays where it is instead of following the pawn.
             transform.parent = null;
         }
     }

     private void OnTriggerExit(Collider other)
     {
         if(other.gameObject.GetComponent<PlayerPawn>().isControlled)
         {
             other.gameObject.GetComponent<MyceliumSpawner>().infectingAnimal = false;
         }
     }
}
