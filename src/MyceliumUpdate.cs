/*
 * Runs the lifecycle of one patch. It fades in and grows toward MaxScale while the summoner is
 * within MaxDistanceToStartKilling. Once the summoner is farther and the fade is nearly done, it
 * stops updating and arms the kill collider. A trigger entry switches it to infecting mode: fade
 * in, fade out, destroy.
 */
using UnityEngine;

public class MyceliumUpdate : MonoBehaviour
{
    public float MaxDistanceToStartKilling = 10f;
    public float MaxScale = 2f;
    public float InitScale = 1f;
    private bool up = true;
    public bool infectingAnimal;
    
    public float blendSpeed;
    public GameObject mushrooms;
    public Transform SummonerPlayer;
    public Collider killCollider;
    private Renderer rendererBob;
    private float alpha;

    void Start()
    {
        rendererBob = GetComponent<Renderer>();
        transform.localScale = Vector3.one * InitScale;
    }

    void Update()
    {
        if (infectingAnimal)
        {
            Infector();
            return;
        }
        
        // Frame-rate independent blend: with blendSpeed 2 at 60 fps, t ≈ 0.033 of the remaining
        // gap per frame.
        float t = 1f - Mathf.Exp(-blendSpeed * Time.deltaTime);
        
        alpha = Mathf.Lerp(alpha, 1f, t);
        rendererBob.material.SetFloat("_alpha", alpha);

        if (SummonerPlayer && Vector3.Distance(transform.position, SummonerPlayer.position) < MaxDistanceToStartKilling)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * MaxScale, t);
            return;
        }

        if (alpha > 0.95f)
        {
            // Disabling stops only Update. Unity still sends trigger messages to a disabled
            // script, so the handlers below keep working.
            enabled = false;
            killCollider.enabled = true;
        }
    }
    
    private void OnTriggerEnter(Collider other)
    {
        infectingAnimal = true;
        // Re-enabling is needed because Update may have been switched off above.
        enabled = true;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (other.gameObject.GetComponent<PlayerPawn>().isControlled)
            {
                // This is called on each physics step of contact, so the controlled pawn's death
                // progress keeps rising while it stands here.
                PlayerController.Instance.StartKilling();
            }
        }
    }

    private void Infector()
    {
        float t = 1f - Mathf.Exp(-blendSpeed * Time.deltaTime);
        
        alpha = Mathf.Lerp(alpha, up ? 1f : 0f, t);
        rendererBob.material.SetFloat("_alpha", alpha);
        
        if (up && alpha > 0.95f)
        {
            up = false;
        }
        
        if (!up && alpha < 0.05f)
        {
            Destroy(gameObject);
        }
    }
}
