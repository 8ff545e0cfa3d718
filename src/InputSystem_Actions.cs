using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions: the Player map (Move, Look, Attack, Jump, Esc, Restart) and the UI
/// map (Esc).
/// </summary>
public class InputSystem_Actions
{
    public readonly PlayerActions Player = new PlayerActions();
    public readonly UIActions UI = new UIActions();

    public class PlayerActions : InputActionMap
    {
        public readonly InputAction Move, Look, Attack, Jump, Esc, Restart;

        public PlayerActions() : base("Player")
        {
            Move = AddAction("Move");
            Look = AddAction("Look");
            Attack = AddAction("Attack");
            Jump = AddAction("Jump");
            Esc = AddAction("Esc");
            Restart = AddAction("Restart");
        }
    }

    public class UIActions : InputActionMap
    {
        public readonly InputAction Esc;

        public UIActions() : base("UI")
        {
            Esc = AddAction("Esc");
        }
    }
}
