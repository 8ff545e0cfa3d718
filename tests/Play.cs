using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is one static world: tests that share it must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host, as `dotnet run --project example` does, and plays it.</summary>
static class Play
{
    public static void Boot(int scene)
    {
        // A fresh process: the game's statics start empty.
        foreach (var f in typeof(PlayerController).Assembly.GetTypes()
                     .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.DeclaringType.IsGenericTypeDefinition))
            f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
        Host.Boot(scene);
        Engine.Step();
    }

    public static void Run(params string[] lines) { foreach (var l in lines) Host.Run(l); }

    public static T Find<T>(string name) where T : class =>
        Engine.Objects.Where(g => g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);

    public static PlayerPawn Body => PlayerController.Instance.CurrentBody;

    public static void Put(Component c, float x, float z, float y = 1) => c.transform.position = new Vector3(x, y, z);

    public static T Get<T>(object target, string field) =>
        (T)(Scenes.Field(target, field) ?? throw new System.MissingFieldException(field)).GetValue(target);
}
