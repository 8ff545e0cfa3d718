/*
 * Singleton pause menu driven by Esc and Restart input. Pausing freezes time, swaps the Player
 * action map for the UI map, frees the cursor and shows the menu through the animator; resuming
 * undoes each step. Restart resumes first, resets UI state and reloads the active scene.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public static PauseMenu Instance { get; private set; }
    
    [SerializeField] private Animator animator;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogWarning("Multiple instances of PauseMenu detected. Destroying duplicate.");
            Destroy(gameObject);
            return;
        }
        
        Instance = this;
    }

    private System.Action<InputAction.CallbackContext> toggleHandler, restartHandler;

    void Start()
    {
        // Stored in fields so the same delegates can be removed in OnDestroy.
        toggleHandler = ctx => TogglePause();
        restartHandler = ctx => RestartLevel();
        MyInputManager.Input.Player.Esc.started += toggleHandler;
        MyInputManager.Input.Player.Restart.started += restartHandler;
        // Esc is bound on the UI map too, because pausing disables the Player map and Esc must
        // still be able to resume.
        MyInputManager.Input.UI.Esc.started += toggleHandler;
    }

    private void OnDestroy()
    {
        MyInputManager.Input.Player.Esc.started -= toggleHandler;
        MyInputManager.Input.Player.Restart.started -= restartHandler;
        MyInputManager.Input.UI.Esc.started -= toggleHandler;
    }

    public void TogglePause()
    {
        // An open store prompt takes priority: Esc declines it instead of pausing.
        if (UIManager.Instance.storeTarget != null)
        {
            UIManager.Instance.CollectableNoAccept();
        }
        else if(Time.timeScale == 0)
        {
            ResumeGame();
        }
        else
        {
            Pause();
            Debug.Log("Toggling pause menu to pause.");
        }
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;

        MyInputManager.Input.Player.Enable();
        MyInputManager.Input.UI.Disable();

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        
        animator.SetBool("Pause", false);
    }

    public void Pause()
    {
        Time.timeScale = 0f;
        
        MyInputManager.Input.Player.Disable();
        MyInputManager.Input.UI.Enable();

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        
        animator.SetBool("Pause", true);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    
    public void RestartLevel()
    {
        // timeScale is global and outlasts a scene load, so the game is unfrozen and the Player
        // map re-enabled before reloading.
        ResumeGame();
        PlayerController.Instance.deadButtons.SetActive(false);
        UIManager.Instance.RestartUI();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
