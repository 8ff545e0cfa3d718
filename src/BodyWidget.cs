using UnityEngine;
using UnityEngine.UI;

public class BodyWidget : MonoBehaviour
{
    public Graphic graphic;

    void Start()
    {
        if (graphic != null)
        {
            // Clone the material instance so we don't modify it globally
            Material mat = new Material(graphic.material);
            // The Always z-test draws the widget over the scene geometry.
            mat.SetInt("unity_GUIZTestMode", (int)UnityEngine.Rendering.CompareFunction.Always);
            graphic.material = mat;
        }
    }

    void Update()
    {
    }
}
