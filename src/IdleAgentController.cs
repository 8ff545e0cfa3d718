using UnityEngine;
using UnityEngine.AI;

public class IdleAgentController : MonoBehaviour
{
    NavMeshAgent agent;
    /// <summary>
    /// Wander center, captured once in Start, so targets never drift with the agent.
    /// </summary>
    Vector3 origin;
    const float radius = 3f;
    float timer = 0f;
    /// <summary>
    /// Zero at first, so the first arrival moves on at once.
    /// </summary>
    float waitTime;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        origin = transform.position;
        SetNewDestination();
    }

    void Update()
    {
        // Checking pathPending avoids reading remainingDistance before the path exists.
        if (!agent.pathPending && agent.remainingDistance < 0.2f)
        {
            timer += Time.deltaTime;
            if (timer >= waitTime)
            {
                SetNewDestination();
                timer = 0f;
                waitTime = Random.Range(0.2f, 2f);
            }
        }
    }

    void SetNewDestination()
    {
        // If sampling fails, no destination is set, and another point is tried after the next
        // wait.
        if (NavMesh.SamplePosition(origin + Random.insideUnitSphere * radius, out NavMeshHit hit, radius, NavMesh.AllAreas))
        {
            agent.SetDestination(hit.position);
        }
    }
}
