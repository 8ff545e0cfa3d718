/*
 * Pawn that grabs a rigidbody tagged Kamen, found by a ray along the camera's view, floats it in
 * front of itself, and throws it on the next ability press. Update keeps the pickup prompt in step
 * with what the ray sees.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Interactor : PlayerPawn
{
    public float interactDistance = 2f;
    public float holdingDistance = 2f;
    public float holdForce = 10f;
    public float throwForce = 10f;
    
    public LayerMask InteractableLayerMask;

    private Rigidbody kamen;

    protected override void OnAbilityStarted(InputAction.CallbackContext ctx)
    {
        // A second press while holding throws the object: an impulse along the camera's forward,
        // the layer reset to Default, then release.
        if (kamen != null)
        {
            kamen.AddForce(Camera.main.transform.forward * throwForce, ForceMode.Impulse);
            kamen.gameObject.layer = LayerMask.NameToLayer("Default");
            kamen = null;
        }
        else
        {
            if (Physics.Raycast(transform.position, Camera.main.transform.forward, out RaycastHit hit, interactDistance, InteractableLayerMask))
            {
                if (hit.collider.gameObject.CompareTag("Kamen"))
                {
                    kamen = hit.collider.attachedRigidbody;
                    UIManager.Instance.SetPickuble(false);
                }
            }  
        }
    }

    private void Update()
    {
        base.Update();
        
        if (kamen != null)
        {
            Vector3 pos = transform.position + Camera.main.transform.forward * holdingDistance;
            // Speed toward the hold point grows with distance. Being 0.5 m off with holdForce 10
            // gives 5 m/s, and it eases off as the object closes in.
            kamen.linearVelocity = (pos - kamen.position).normalized * holdForce * Vector3.Distance(kamen.position, pos);
            UIManager.Instance.SetPickuble(false);
            // While holding, the prompt stays hidden and the aim ray is skipped.
            return;
        }
        
        if (Physics.Raycast(transform.position, Camera.main.transform.forward, out RaycastHit hit, interactDistance, InteractableLayerMask))
        {
            if (hit.collider.gameObject.CompareTag("Kamen"))
            {
                UIManager.Instance.SetPickuble(true);
            }
            else
            {
                UIManager.Instance.SetPickuble(false);
            }
        }
        else
        {
            UIManager.Instance.SetPickuble(false);
        }
    }
}
