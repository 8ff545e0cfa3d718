/*
 * Loads the scene whose build index is one past the active scene's when the controlled PlayerPawn
 * enters; other colliders are ignored.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class NextLevel : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<PlayerPawn>() != null && other.gameObject.GetComponent<PlayerPawn>().isControlled)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex+1);
            return;
        }
    }

}
