/*
 * A climbing body. While Jump is held, walking slows to 0.3, and a forward ray that hits a
 * ClimbableWall holds the body up or lifts it. Releasing after a climb pushes the body off the
 * wall.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Squirell : PlayerPawn
{
    private bool isHoldingClimb;
    public LayerMask WallLayerMask;
    public float checkDistance = 1f;
    public float climbSpeed = 5f;
    public float climbFalling = 0.8f;
    public float jumpOffForce = 8f;
    bool wasClimbing;

    protected override float GetCurrentSpeed()
    {
        if (isHoldingClimb) return 0.3f;
        return WalkSpeed;
    }
    private void Update()
    {
        base.Update();
        if (!isHoldingClimb) return;

        // Looking more than 40 degrees up or down stops climbing.
        if (xRotation > 40f || xRotation < -40f) 
            return;

        // raycast in forward direction 
        if (Physics.Raycast(transform.position+ Vector3.down*0.3f, Camera.main.transform.forward, out RaycastHit hit, checkDistance, WallLayerMask)
            && hit.collider.gameObject.CompareTag("ClimbableWall"))
        {
            // The low ray alone gives the slow climbFalling value. A longer ray from the pivot
            // that also hits the wall switches to climbSpeed. base.Update has already moved this
            // frame, so this velocity.y takes effect next frame.
            velocity.y = climbFalling;
            wasClimbing = true;
            if (Physics.Raycast(transform.position, Camera.main.transform.forward, out RaycastHit hit2, checkDistance * 1.2f, WallLayerMask)
            && hit2.collider.gameObject.CompareTag("ClimbableWall")) 
                velocity.y = climbSpeed;
        }  
    }

    protected override void OnAbilityStarted(InputAction.CallbackContext ctx)
    {
        isHoldingClimb = true;
        wasClimbing = false;
    }

    protected override void OnAbilityCanceled(InputAction.CallbackContext ctx)
    {
        isHoldingClimb = false;
        if (wasClimbing) {
            // Move shifts position directly, so this steps jumpOffForce units forward and then one
            // unit up within one frame.
            characterController.Move(transform.forward*jumpOffForce);
            characterController.Move(transform.up);
        }
    }

}
