/*
 * A first-person body that can be infected and possessed. OnInfect turns an idle body into an
 * infected one and counts it in UIManager. OnPossessed gives it the camera and the Jump ability
 * input, and one second later delayEnable turns on Update; OnUnpossessed and OnDisable remove that
 * input again. While enabled, Update reads look and move input, blends horizontal velocity,
 * applies gravity and moves the CharacterController once per frame. Subclasses change speed, air
 * control, gravity and the Jump ability through the virtual members.
 */
using Unity.Cinemachine;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerPawn : MonoBehaviour
{
    [SerializeField] protected Transform head;
    [SerializeField] protected float MouseSensitivity = 0.1f;
    [SerializeField] protected float WalkSpeed = 8f;
    [SerializeField] protected float MoveSmoothness = 8f;
    [SerializeField] protected float AirControll = 0.2f;
    [SerializeField] protected float Gravity = -20f;
    [SerializeField] protected float GroundForce = -5f;
    [SerializeField] private bool IsDefaultBody;
    [SerializeField] protected GameObject BodyDetectionCollider;
    [SerializeField] protected GameObject BodyInfected;
    [SerializeField] protected GameObject BodyHealthy;
    [SerializeField] protected CinemachineCamera cinCamera;
    public Sprite CurrentBody;
    public Sprite CurrentBodyAbility;
    public Sprite CrosshairSprite;
    public float deadProgress;
    public float timeToDie=3f;
    public float deadSlowness = 0.3f;
    public AudioClip possessSound;
    public AudioClip infectSound;
    private AudioSource audioSrc;
    protected CharacterController characterController;
    protected float xRotation;
    protected Vector3 move;
    protected Vector3 velocity;
    /// <summary>
    /// Multiplies walking speed in MovementUpdate; at 0 the body cannot walk.
    /// </summary>
    public float deadSlownessNow;
    public bool isControlled;
    public static bool defaultSelected;

    public void OnInfect()
    {
        // Skips the body the player is controlling, so it is not turned back into an idle infected
        // body or counted again.
        if (isControlled) { 
            return;
        }
        BodyHealthy.SetActive(false);
        BodyInfected.SetActive(true);
        GetComponent<IdleAgentController>().enabled = false;
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        BodyDetectionCollider.SetActive(true);
        gameObject.layer = LayerMask.NameToLayer("Player");
        audioSrc.PlayOneShot(infectSound);
        audioSrc.pitch = Random.Range(0.8f, 1.2f);
        Debug.Log("Infecting body: " + name);
        // Raises the count for this body's type, which UpdateBodyWidget lowers again when the body
        // is possessed.
        UIManager.Instance.IncInfectedBody(this);
    }


    public void OnPossessed()
    {
        audioSrc.PlayOneShot(possessSound);
        audioSrc.pitch = Random.Range(0.8f, 1.2f);
        isControlled = true;

        cinCamera.enabled = true;
        // delayEnable is called by its method name one second later, so this string must match it.
        // Until then the component keeps whatever enabled state it already had.
        Invoke("delayEnable", 1f);
        GetComponent<IdleAgentController>().enabled = false;
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;

        UIManager.Instance.UpdateBodyWidget(this);

        if (MyInputManager.Input == null)
        {
            Debug.LogError("Ensure MyInputManager is initialized before PlayerPawn.");
            return;
        }

        MyInputManager.Input.Player.Enable();
        // Removed first, so choosing the controlled body again does not subscribe them twice.
        MyInputManager.Input.Player.Jump.started -= OnAbilityStarted;
        MyInputManager.Input.Player.Jump.canceled -= OnAbilityCanceled;
        MyInputManager.Input.Player.Jump.started += OnAbilityStarted;
        MyInputManager.Input.Player.Jump.canceled += OnAbilityCanceled;
    }
    void delayEnable()
    {
        this.enabled = true;
        isControlled = true;
        cinCamera.enabled = true;
        BodyHealthy.SetActive(false);
        BodyInfected.SetActive(false);
    }

    public void OnUnpossessed()
    {
        isControlled = false;
        cinCamera.enabled = false;
        this.enabled = false;
        // Deactivating the object also triggers OnDisable, which removes the same Jump handlers.
        // Removing a handler that is not subscribed has no effect.
        gameObject.SetActive(false);

        if (MyInputManager.Input == null)
            return;

        MyInputManager.Input.Player.Jump.started -= OnAbilityStarted;
        MyInputManager.Input.Player.Jump.canceled -= OnAbilityCanceled;
    }

    // Set on Awake, because a freshly instantiated body is possessed before its Start runs.
    protected void Awake()
    {
        characterController = GetComponent<CharacterController>();
        audioSrc = GetComponent<AudioSource>();
    }

    protected void Start()
    {
        // Bodies that are not the default start inert and wait for OnPossessed. One possessed
        // before its Start (a spawned Interactor) stays enabled and keeps its input.
        if (!IsDefaultBody) {
            enabled = isControlled;
            return;
        }

        // A second default body only logs an error; the setup below still runs for it.
        if (defaultSelected) 
        {
            Debug.LogError("Jonasi!!!!!!!! neeeee více default playerPawns!!!!!!!!!!!!!!!!!");
        }
        defaultSelected = true;

        // OnInfect runs before the body is handed to PlayerController, because it returns early
        // once isControlled is set.
        OnInfect();
        BodyDetectionCollider.SetActive(false);

        PlayerController.Instance.ChangeBody(this);
        GetComponentInChildren<InfectBody>().gameObject.SetActive(false);

        GetComponent<MyceliumSpawner>().infectingAnimal = false;
        
    }

    private void OnDisable()
    {
        if (MyInputManager.Input == null)
            return;

        MyInputManager.Input.Player.Jump.started -= OnAbilityStarted;
        MyInputManager.Input.Player.Jump.canceled -= OnAbilityCanceled;
    }

    protected void Update()
    {
        LookUpdate();
        MovementUpdate(Time.deltaTime);
        GravityUpdate(Time.deltaTime);

        // The look, movement and gravity steps only adjust velocity. This single Move applies all
        // of them, and its result sets the characterController.velocity and isGrounded values read
        // next frame.
        characterController.Move(velocity * Time.deltaTime);
    }

    protected void MovementUpdate(float deltaTime)
    {
        // If the controller moved sideways more slowly than requested, for example when blocked by
        // a wall, the stored velocity drops to the real speed. This stops it from pushing at full
        // speed once the obstacle is gone.
        if (VectorXZSqrMagnitude(characterController.velocity) < VectorXZSqrMagnitude(velocity))
        {
            velocity.x = characterController.velocity.x;
            velocity.z = characterController.velocity.z;
        }

        Vector2 input = MyInputManager.Input.Player.Move.ReadValue<Vector2>();
        move = transform.right * input.x + transform.forward * input.y;
        move *= GetCurrentSpeed() * deadSlownessNow;

        // This is frame-rate independent smoothing. With MoveSmoothness 8 at 60 fps, the weight is
        // about 0.125 on the ground and about 0.026 in the air with AirControll 0.2, so steering
        // in the air is much slower.
        float weight = 1 - Mathf.Exp(-MoveSmoothness * (characterController.isGrounded ? 1f : GetCurrentAirControl()) * deltaTime);

        velocity.x = Mathf.Lerp(velocity.x, move.x, weight);
        velocity.z = Mathf.Lerp(velocity.z, move.z, weight);
    }
    float VectorXZSqrMagnitude(Vector3 v)
    {
        return Mathf.Abs(v.x*v.x+v.z*v.z);
    }
    protected virtual float GetCurrentSpeed()
    {
        return WalkSpeed;
    }
    protected virtual float GetCurrentAirControl()
    {
        return AirControll;
    }

    protected virtual void GravityUpdate(float deltaTime)
    {
        // While the body is grounded and not rising, velocity.y is held at GroundForce instead of
        // growing, which keeps the controller pressed down. A positive velocity.y is needed to
        // leave the ground.
        if (characterController.isGrounded && velocity.y < 0)
        {
            velocity.y = GroundForce;
            return;
        }

        velocity.y += Gravity * deltaTime;
    }

    private void LookUpdate()
    {
        // Look input is scaled by MouseSensitivity: a delta of 50 gives 5 degrees at 0.1.
        Vector2 lookInput = MyInputManager.Input.Player.Look.ReadValue<Vector2>() * MouseSensitivity;

        xRotation -= lookInput.y;
        // Pitch lives in xRotation and is clamped to 89 degrees either way, so the head never
        // flips over. Yaw turns the whole body, so movement direction follows it.
        xRotation = Mathf.Clamp(xRotation, -89f, 89f);

        head.transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        transform.Rotate(Vector3.up * lookInput.x);
    }

    /// <summary>
    /// These are hooks for the Jump action and are empty here; subclasses override them to add
    /// their ability.
    /// </summary>
    protected virtual void OnAbilityStarted(UnityEngine.InputSystem.InputAction.CallbackContext ctx) { }

    protected virtual void OnAbilityCanceled(UnityEngine.InputSystem.InputAction.CallbackContext ctx) { }
}
