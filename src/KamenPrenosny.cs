using UnityEngine;

/// <summary>
/// Both methods are empty, so the component has no behaviour of its own.
/// </summary>
public class KamenPrenosny : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
