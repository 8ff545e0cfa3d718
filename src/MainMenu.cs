/*
 * Main menu actions. PlayGame only shows playWarning. PlayGameAccept, called from a button or the
 * Attack input, loads scene 1 only while that warning is showing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public UnityEngine.GameObject playWarning;
    private System.Action<UnityEngine.InputSystem.InputAction.CallbackContext> attackHandler;
    private void Start()
    {
        // The handler is kept in a field so the same delegate can be removed in OnDestroy and
        // again before the scene change.
        attackHandler = _ =>
        {
            PlayGameAccept();
        };
        MyInputManager.Input.Player.Attack.started += attackHandler;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void OnDestroy()
    {
        MyInputManager.Input.Player.Attack.started -= attackHandler;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void PlayGame() {
        playWarning.SetActive(true);
    }
    public void PlayGameAccept()
    {
        
        Debug.Log("Play game accepted." + this.gameObject.name);
        if (SceneManager.GetActiveScene().buildIndex != 0)
            return;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Accepting only counts after PlayGame has shown the warning. The Attack handler is
        // removed before loading, and this menu object is then destroyed.
        if (playWarning.activeSelf) {
            MyInputManager.Input.Player.Attack.started -= attackHandler;
            SceneManager.LoadScene(1);
            Destroy(gameObject);
        }
    }

    public void PlayGameNoAccept()
    {
        playWarning.SetActive(false);
    }
    public void SettingsMenu() { 
    
    }


}
