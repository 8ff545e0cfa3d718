/*
 * Persistent singleton that owns the possessed PlayerPawn. Each frame it lets the body's death
 * progress decay, shows it on the death overlay, and raycasts from the camera to show a crosshair
 * over pawns that can be taken. On Attack, a short press possesses the aimed pawn, and a hold of
 * holdTimerDelay or longer spawns an Interactor and possesses it. Mycelium contact calls
 * StartKilling, which ends in Dead once progress reaches timeToDie.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public static int collectible;
    
    [SerializeField] private Interactor interactor;
    [SerializeField] private float holdTimerDelay = 2f;
    public LayerMask BodyChangeLayerMask;
    
    public float BodyChangeRange = 300;

    public static PlayerController Instance { get; private set; }
    
    public PlayerPawn CurrentBody;
    public AudioSource deathSound;
    private const float dyingSoundDelayDef = 0.3f;
    private float dyingSoundDelay;
    public AudioSource dyingSound;

    public Image deadImage;
    public GameObject deadButtons;

    public void StartKilling()
    {
        // Contact adds 2 per second while Update takes 1 away, so steady contact climbs by about 1
        // per second. With a timeToDie of 3, death comes after about 3 s.
        CurrentBody.deadProgress += Time.deltaTime * 2;
        if(dyingSoundDelay <= 0)
        {
            // The sound repeats at most every 0.3 s of killing time, and the delay only counts
            // down while StartKilling is being called.
            dyingSoundDelay = dyingSoundDelayDef;
            dyingSound.Play();
        }
        else
        {
            dyingSoundDelay -= Time.deltaTime;
        }

        if (CurrentBody.deadProgress >= CurrentBody.timeToDie)
        {
            Dead();
        }
    }

    public void Dead()
    {
        deathSound.Play();
        deathSound.pitch = Random.Range(0.9f, 1.1f);
        // Clamping to timeToDie keeps the overlay fully opaque, since with time frozen Update no
        // longer lowers it.
        CurrentBody.deadProgress = CurrentBody.timeToDie;
        CurrentBody.gameObject.SetActive(false);
        // ResumeGame closes the pause menu, and the lines below then freeze time and switch to the
        // UI map again for the death buttons.
        PauseMenu.Instance.ResumeGame();
        deadButtons.SetActive(true);
        
        Time.timeScale = 0f;
        
        MyInputManager.Input.Player.Disable();
        MyInputManager.Input.UI.Enable();

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        
        Debug.Log("Player has died.");
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogWarning("Multiple instances of PlayerController detected. Destroying duplicate.");
            Destroy(gameObject);
            return;
        }
        Instance = this;
        
        // Surviving scene loads keeps this controller through RestartLevel, and a copy in the
        // reloaded scene destroys itself in the check above.
        DontDestroyOnLoad(gameObject);
    }

    public void ChangeBody(PlayerPawn newBody)
    {
        Debug.Log("Changing body to: " + newBody.name);

        // Choosing the current body again skips OnUnpossessed but still calls OnPossessed.
        if (CurrentBody != null && CurrentBody != newBody)
        {
            CurrentBody.OnUnpossessed();            
        }
        
        CurrentBody = newBody;
        CurrentBody.OnPossessed();
    }

    void Start()
    {
        MyInputManager.Input.Player.Attack.started += OnInteractStarted;
        MyInputManager.Input.Player.Attack.canceled += OnInteractCanceled;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private void OnDisable()
    {
        MyInputManager.Input.Player.Attack.started -= OnInteractStarted;
        MyInputManager.Input.Player.Attack.canceled -= OnInteractCanceled;
    }

    void Update()
    {
        if (CurrentBody != null)
        {
            CurrentBody.deadProgress = Mathf.MoveTowards(CurrentBody.deadProgress, 0, Time.deltaTime);
            // Overlay opacity is progress over timeToDie, so 1.5 of 3 gives a half-transparent
            // overlay.
            deadImage.color = new Color(1, 1, 1, CurrentBody.deadProgress / CurrentBody.timeToDie);

            if (Mathf.Approximately(CurrentBody.deadProgress, 0))
            {
                CurrentBody.deadSlownessNow = 1;
            }
            else
            {
                CurrentBody.deadSlownessNow = CurrentBody.deadSlowness;
            }
        }
        
        // holdTimer runs every frame, is reset on press and is read on release to tell a tap from
        // a hold.
        holdTimer += Time.deltaTime;
        
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit hit, BodyChangeRange, BodyChangeLayerMask))
        {
            // The pawn sits on the hit collider's parent, not on the collider's own object.
            if (hit.transform.parent.TryGetComponent(out PlayerPawn pawn))
            {
                UIManager.Instance.UpdateCrosshair(pawn);
                UIManager.Instance.SetCrosshairVisibility(true);
            }
            else
            {
                UIManager.Instance.SetCrosshairVisibility(false);
            }
        }
        else
        {
            UIManager.Instance.SetCrosshairVisibility(false);
        }
    }

    float holdTimer;

    private void OnInteractStarted(InputAction.CallbackContext ctx)
    {
        holdTimer = 0;

        if (UIManager.Instance.storeTarget != null)
        {
            UIManager.Instance.CollectableAccept();
        }
    }

    private void OnInteractCanceled(InputAction.CallbackContext ctx)
    {
        if (holdTimer < holdTimerDelay)
        {
            TryPossess();
            return;
        }

        Debug.Log("Hold Interact - Spawning Interactor");
        if(CurrentBody is Interactor)
        {
            return;            
        }
        
        Debug.Log("Spawning Interactor");
        // The new Interactor appears one unit above the camera, turned the same way as the current
        // body.
        PlayerPawn spawnedPawn = Instantiate(interactor, Camera.main.transform.position + Vector3.up, CurrentBody.transform.rotation);
        ChangeBody(spawnedPawn);
    }

    private void TryPossess()
    {        
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit hit, BodyChangeRange, BodyChangeLayerMask))
        {
            Debug.DrawLine(Camera.main.transform.position, hit.point, Color.red, 10);
            
            if (hit.transform.parent.TryGetComponent(out PlayerPawn pawn))
            {
                ChangeBody(pawn);
                Debug.Log("SelectedBody: " + pawn.name);
            }
        }
    }
}
