/*
 * Keeps one music object alive across scene loads. The first instance marks itself
 * DontDestroyOnLoad, and any later copy destroys its own GameObject in Awake.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    private static MusicPlayer instance;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
