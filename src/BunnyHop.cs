/*
 * Jumping pawn whose hops build speed: each jump adds bunnyHopBoost to a momentum term on top of
 * WalkSpeed, and that term decays back toward 1. Holding the ability button gives a full jump with
 * normal gravity, while releasing it lowers the jump and strengthens gravity. Jump() either jumps
 * at once or records the press for the landing check in Update.
 */
using UnityEngine;

public class BunnyHop : PlayerPawn
{
    [SerializeField] protected float JumpHeight = 1.5f;
    [SerializeField] protected float LongJumpAirControll = 0.1f;
    [SerializeField] protected float ShortJumpGravityMultipalyer = 2f;
    [SerializeField] protected float ShortJumpHeightMultiplier = 0.4f;
    [SerializeField] protected float CoyoteTimeThreshold = 0.15f;
    [SerializeField] protected float JumpBufferThreshold = 0.2f;
    
    [SerializeField] private float bunnyHopBoost = 0.5f;
    [SerializeField] private float bunnyHopDecaySpeed = 5f;

    private float bunnyHopMomentum = 1f;

    private float coyoteTimeStart;
    private float earlyJumpPressedTime;
    
    private bool isHoldingJump;

    private void Update()
    {
        base.Update();
        
        // Grounded while falling counts as landing. The coyote window restarts, and if there is
        // move input, or a press came within JumpBufferThreshold, the bunny hops again.
        if (characterController.isGrounded && velocity.y < 0)
        {
            coyoteTimeStart = Time.time; 
            if (move.magnitude > 0.2f || Time.time - earlyJumpPressedTime < JumpBufferThreshold)
            {
                Jump();
            }
        }
    }

    protected override float GetCurrentSpeed()
    {
        return WalkSpeed + bunnyHopMomentum;
    }

    protected override float GetCurrentAirControl()
    {
        if (!isHoldingJump)
        {
            return AirControll;
        }
        return LongJumpAirControll;
    }

    protected override void GravityUpdate(float deltaTime)
    {
        if (characterController.isGrounded && velocity.y < 0)
        {
            velocity.y = GroundForce;
            // Each frame closes bunnyHopDecaySpeed * deltaTime of the gap to 1. With 5 at 60 fps
            // that is about 8%, so a momentum of 1.5 falls to about 1.46.
            bunnyHopMomentum = Mathf.Lerp(bunnyHopMomentum, 1, bunnyHopDecaySpeed * deltaTime);
        }
        else
        {
            // In the air without the button held, gravity is scaled by ShortJumpGravityMultipalyer
            // (2 by default), so releasing early cuts the arc short.
            velocity.y += Gravity * deltaTime * (isHoldingJump ? 1 : ShortJumpGravityMultipalyer);

            if (isHoldingJump)
            {
                bunnyHopMomentum = Mathf.Lerp(bunnyHopMomentum, 1, bunnyHopDecaySpeed * deltaTime);
            }
        }
    }

    private void Jump()
    {
        if (characterController.isGrounded || Time.time - coyoteTimeStart < CoyoteTimeThreshold)
        {
            DoJump();
        }
        else
        {
            earlyJumpPressedTime = Time.time;
        }
    }

    private void DoJump()
    {
        // Gravity must be negative for the root to be real. If it were -10, holding gives sqrt(1.5
        // * 20) ≈ 5.5 upward and a tap gives sqrt(12) ≈ 3.5.
        velocity.y = Mathf.Sqrt(JumpHeight * -2f * Gravity * (isHoldingJump ? 1 : ShortJumpHeightMultiplier));
        // Negative infinity closes the coyote window until the next landing resets it, so the same
        // window can't give a second jump in the air.
        coyoteTimeStart = float.NegativeInfinity;
        
        bunnyHopMomentum += bunnyHopBoost;
    }
    
    protected override void OnAbilityStarted(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
    {
        isHoldingJump = true;
        Jump();
    }

    protected override void OnAbilityCanceled(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
    {
        isHoldingJump = false;
    }
}
