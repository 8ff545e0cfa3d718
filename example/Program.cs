using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The host: loads scene 0, then plays the game from one typed command a line (README.md).
/// </summary>
public static class Host
{
    public static void Main()
    {
        Boot(0);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>Registers the build list and loads a scene, as starting the game does.</summary>
    public static void Boot(int scene)
    {
        Engine.Reset();
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Step();
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static InputAction[] Actions(string name) => MyInputManager.Input == null ? new InputAction[0] :
        new InputActionMap[] { MyInputManager.Input.Player, MyInputManager.Input.UI }.Select(m => m.FindAction(name)).Where(a => a != null).ToArray();

    public static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            // A key press reaches the actions that are enabled when it comes.
            case "press": foreach (var a in Actions(w[1]).Where(a => a.enabled).ToList()) a.Press(); break;
            case "release": foreach (var a in Actions(w[1])) a.Release(); break;
            case "move":
            case "look":
                foreach (var a in Actions(w[0] == "move" ? "Move" : "Look")) a.SetValue(new Vector2(Num(w[1]), Num(w[2])));
                break;
            case "wait": Engine.Run(Num(w[1])); break;
            case "click":
                var target = Engine.Objects.FirstOrDefault(g => g.name == w[1] && g.activeInHierarchy);
                var script = target?.GetComponent<MonoBehaviour>();
                var method = script?.GetType().GetMethod(w[2]);
                if (method == null) Console.WriteLine($"No button {w[1]} {w[2]}");
                else method.Invoke(script, null);
                break;
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine("Commands: press|release ACTION, move X Y, look X Y, wait SECONDS, click OBJECT METHOD, show"); break;
        }
    }

    static string Sprite(UnityEngine.UI.Image image) => image.enabled ? image.sprite?.name ?? "blank" : "off";

    /// <summary>What the screen would show.</summary>
    public static string Show()
    {
        var o = new System.Text.StringBuilder();
        o.AppendLine($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex}, time scale {Time.timeScale}, cursor {Cursor.lockState}{(Cursor.visible ? " visible" : " hidden")}");
        var player = PlayerController.Instance;
        var body = player?.CurrentBody;
        if (body)
            o.AppendLine($"body {body.name} at {body.transform.position} facing {body.transform.forward}{(body.gameObject.activeSelf ? "" : " (hidden)")}");
        var ui = UIManager.Instance;
        if (ui)
            o.AppendLine($"hud: body {Sprite(ui.CurrentBodyWidgetImage)} / {Sprite(ui.CurrentBodyWidgetAbility)}; icons {Sprite(ui.DesherIcon)} {Sprite(ui.JumperIcon)} {Sprite(ui.ClimberIcon)}; " +
                $"crosshair {Sprite(ui.Crosshair)}; pick-up {Sprite(ui.CrosshairPickUp)}; dead overlay {player?.deadImage.color.a:F2}");
        var panels = Scenes.Panels.Where(p => p && p.activeInHierarchy).Select(p => p.name).ToList();
        if (PauseMenu.Instance && PauseMenu.Instance.GetComponent<Animator>().GetBool("Pause")) panels.Add("PauseMenu");
        o.AppendLine("panels: " + string.Join(", ", panels));
        o.AppendLine("sounds: " + string.Join(", ", AudioSource.played));
        AudioSource.played.Clear();
        var shown = Engine.Objects.Where(g => g.transform.parent == null && g.activeSelf && g != body?.gameObject &&
            (g.GetComponent<Collider>() != null || g.GetComponent<PlayerPawn>() != null));
        o.AppendLine("objects: " + string.Join(", ", shown.GroupBy(g => g.name).Select(group =>
            group.Count() > 3 ? $"{group.Key} x{group.Count()}" : string.Join(", ", group.Select(g => $"{g.name} {g.transform.position}")))));
        return o.ToString();
    }
}
