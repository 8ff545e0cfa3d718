/*
 * Creates one shared input actions object in a static field and ties the Player map's enabled
 * state to this component.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The earlier execution order lets Input exist before other components' Awake and Start run.
/// </summary>
[DefaultExecutionOrder(-100)]
public class MyInputManager : MonoBehaviour {

    public static InputSystem_Actions Input;

    private void Awake()
    {
        if (Input == null)
        {
            Input = new InputSystem_Actions();
        }
        Input.Player.Enable();
    }
    
    private void OnEnable()
    {
        if (Input != null)
        {
            Input.Player.Enable();
        }
    }

    private void OnDisable()
    {
        if (Input != null)
        {
            Input.Player.Disable();
        }
    }
}
