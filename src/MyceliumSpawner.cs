/*
 * Leaves a trail of mycelium patches. Each time the grounded character has moved more than
 * StepDistance, Step plays a throttled footstep and casts down to place a patch on surfaces tagged
 * Houbable. It copies this spawner's settings, including the infectingAnimal flag, onto the new
 * patch.
 */
using UnityEngine;

public class MyceliumSpawner : MonoBehaviour
{
    [SerializeField] private float StepDistance = 0.5f;
    public float MaxDistanceToStartKilling = 10f;
    public float InitScale = 2f;
    public float MaxScale = 2f;
    public float randomOffset = 0.5f;
    public bool infectingAnimal;
    
    public MyceliumUpdate myceliumScript;
    public AudioClip stepSound;
    
    [SerializeField] private LayerMask groundMask;

    public float blendSpeed;

    private Vector3 lastSpawnPos;
    private AudioSource audioSource;
    private const float stepDelayDef = 0.3f;
    private float stepDelay;
    private CharacterController characterController;

    private int spawnIndex;

    void Start()
    {
        lastSpawnPos = transform.position;
        audioSource = GetComponent<AudioSource>();
        characterController = GetComponent<CharacterController>();
    }

    void Update()
    {
        // The delay keeps counting down every frame, so a footstep plays at most once per 0.3 s
        // however often Step runs.
        stepDelay -= Time.deltaTime;
        if (Vector3.Distance(lastSpawnPos, transform.position) > StepDistance && characterController.isGrounded)
        {
            Step();
        }
    }

    private void Step()
    {
        // The spawn point moves even if no patch is placed, so the next step is measured from
        // here.
        lastSpawnPos = transform.position;
        if(stepDelay <= 0)
        {
            audioSource.PlayOneShot(stepSound);
            audioSource.pitch = Random.Range(0.8f, 1.2f);
            stepDelay = stepDelayDef;
        }
        
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 5f, groundMask, QueryTriggerInteraction.Ignore))
        {
            if(!hit.collider.gameObject.CompareTag("Houbable")) return;
            
            // The patch's back axis is turned to point along the surface normal, then spun by a
            // random angle around that normal.
            Quaternion baseRot = Quaternion.FromToRotation(Vector3.back, hit.normal);
            
            Quaternion randomYaw = Quaternion.AngleAxis(Random.Range(0f, 360f), hit.normal);
            Quaternion finalRot = randomYaw * baseRot;
            
            Vector3 patchPosition = hit.point;
            patchPosition += new Vector3(
                Random.Range(-randomOffset, randomOffset),
                0,
                Random.Range(-randomOffset, randomOffset)
            );
            
            // Subtracting a negative Y lifts the patch 0.05 above the hit point.
            MyceliumUpdate myceliumObject = Instantiate(myceliumScript, patchPosition - new Vector3(0, -0.05f, 0), finalRot);
            myceliumObject.SummonerPlayer = transform;
            myceliumObject.blendSpeed = blendSpeed;
            myceliumObject.MaxDistanceToStartKilling = MaxDistanceToStartKilling;
            myceliumObject.MaxScale = MaxScale;
            myceliumObject.InitScale = InitScale;
            myceliumObject.infectingAnimal = infectingAnimal;
            
            var patchRenderer = myceliumObject.GetComponent<Renderer>();
            // Each new patch gets a higher sortingOrder, so later patches draw over earlier ones.
            patchRenderer.sortingOrder = spawnIndex++;
            // Alpha starts at 0 so that MyceliumUpdate fades the patch in.
            patchRenderer.material.SetFloat("_alpha", 0);
        }
    }
}
