/*
 * Pawn that, while the ability is held, moves at dashSpeed with its own smoothing, shoves loose
 * rigidbodies it runs into, and destroys WallLayerMask objects just ahead once it is fast enough.
 * Releasing the button restores walking speed and smoothing.
 */
using UnityEngine;

public class Dasher : PlayerPawn
{
    [SerializeField] private float NormalMoveSmoothness = 10f;
    [SerializeField] private float DashMovementSmoothness = 10f;
    [SerializeField] private float dashSpeed = 20f;
    [SerializeField] private float breakDistance = 2f;
    [SerializeField] private float impactForce = 3f;
    [SerializeField] private float minBrakingSpeed = 10f;
    
    private bool isHoldingDash;
    public AudioClip destroyWallSound;
    public AudioClip charge;
    
    public LayerMask WallLayerMask;
    
    private AudioSource audioSource;

    void Start()
    {
        base.Start();
        audioSource = GetComponent<AudioSource>();
    }
    
    private void OnControllerColliderHit(ControllerColliderHit hit) {
        
        Rigidbody body = hit.collider.attachedRigidbody;

        if (body == null || body.isKinematic)
        {
            return;
        }

        // Hits whose movement points mostly downward, such as landing on a body, push nothing.
        if (hit.moveDirection.y < -0.3f)
        {
            return;
        }
        
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        // The push is horizontal only: the move direction with Y removed, times impactForce,
        // applied as one impulse.
        body.AddForce(pushDir * impactForce, ForceMode.Impulse);
    }

    private void Update()
    {
        base.Update();
        
        // velocity.magnitude includes the vertical part, so falling fast also counts toward
        // minBrakingSpeed.
        if (isHoldingDash && velocity.magnitude > minBrakingSpeed)
        {
            // The ray runs breakDistance along the current velocity, and the first object it hits
            // is destroyed with a sound.
            if (Physics.Raycast(transform.position, velocity.normalized, out RaycastHit hit, breakDistance, WallLayerMask))
            {
                audioSource.PlayOneShot(destroyWallSound);
                Destroy(hit.collider.gameObject);
            }
        }
    }

    protected override float GetCurrentSpeed()
    {
        return isHoldingDash ? dashSpeed : WalkSpeed;
    }
    
    protected override void OnAbilityStarted(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
    {
        isHoldingDash = true;
        MoveSmoothness = DashMovementSmoothness;
        audioSource.PlayOneShot(charge);
    }

    protected override void OnAbilityCanceled(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
    {
        isHoldingDash = false;
        MoveSmoothness = NormalMoveSmoothness;
    }
}
