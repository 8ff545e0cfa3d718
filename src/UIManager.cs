/*
 * A singleton HUD controller. It shows the current body's sprites and the crosshair states. It
 * also drives three ability icons from counts of infected Dasher, BunnyHop and Squirell bodies,
 * which IncInfectedBody raises and UpdateBodyWidget lowers. It runs a yes/no prompt for a
 * Collectable: ColectableCoice stores the target and shows its widget, and CollectableAccept or
 * CollectableNoAccept hides the widget and clears the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    public Image CurrentBodyWidgetImage;
    public Image CurrentBodyWidgetAbility;
    public Image Crosshair;
    public Image CrosshairPickUp;
    public Image DesherIcon;
    public Image JumperIcon;
    public Image ClimberIcon;
    private int desher = 0;
    private int jumper = 0;
    private int climber = 0;
    public Sprite DesherDisableIcon;
    public Sprite JumperDisableIcon;
    public Sprite ClimberDisableIcon;

    public Sprite DesherEnableIcon;
    public Sprite JumperEnableIcon;
    public Sprite ClimberEnableIcon;

    public Sprite DesherCountIcon;
    public Sprite JumperCountIcon;
    public Sprite ClimberCountIcon;

    public GameObject[] CollectableWidget = new GameObject[3];
    public Collectable storeTarget;

    public void ColectableCoice(Collectable target)
    {
        storeTarget = target;
        // id is used as an index into CollectableWidget, so it must be a valid index of that
        // array.
        CollectableWidget[target.id].SetActive(true);
    }
    public void CollectableAccept()
    {
        if (storeTarget != null)
        {
            storeTarget.LivingBody.SetActive(false);
            storeTarget.InfectedBody.SetActive(true);
            // Accepting swaps the collectable to its infected body and raises
            // PlayerController.collectible. FinnGame reads that count to choose the bad ending
            // over the good one.
            PlayerController.collectible++;
        }
        CollectableWidget[storeTarget.id].SetActive(false);
        storeTarget = null;
    }
    public void CollectableNoAccept()
    {
        CollectableWidget[storeTarget.id].SetActive(false);
        storeTarget = null;
    }

    public GameObject EndWarning;
    public GameObject GoodEnd;
    public GameObject BadEnd;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogError("Multiple instances of UIManager detected. Destroying duplicate.");
            // A duplicate only logs an error and returns. Instance keeps pointing at the first
            // manager, and the duplicate object stays in the scene.
            return;
        }

        Instance = this;
    }
    private void Start()
    {
        updateIcons();
    }
    public void RestartUI()
    {
        desher = 0;
        jumper = 0;
        climber = 0;
        SetPickuble(false);
        updateIcons();
    }

    public void UpdateBodyWidget(PlayerPawn currentBody)
    {
        CurrentBodyWidgetImage.sprite = currentBody.CurrentBody;
        CurrentBodyWidgetAbility.sprite = currentBody.CurrentBodyAbility;
        // Possessing a body lowers the count for its type, which reverses IncInfectedBody.
        if (currentBody is Dasher)
        {
            desher--;
        }
        if (currentBody is BunnyHop)
        {
            jumper--;
        }
        if (currentBody is Squirell)
        {
            climber--;
        }
        updateIcons();
    }

    public void UpdateCrosshair(PlayerPawn currentBody)
    {
        Crosshair.sprite = currentBody.CrosshairSprite;
    }
    public void SetCrosshairVisibility(bool isVisible)
    {
        Crosshair.enabled = isVisible;
    }
    public void SetPickuble(bool isVisible)
    {
        CrosshairPickUp.enabled = isVisible;
    }
    public void IncInfectedBody(PlayerPawn body) 
    {


        if (body is Dasher)
        {
            desher++;
        }
        if (body is BunnyHop)
        {
            jumper++;
        }
        if (body is Squirell)
        {
            climber++;
        }
        updateIcons();
    }
    private void updateIcons() {
        // Each icon has three states: a count of 0 or less shows the disabled sprite, exactly 1
        // shows the enabled sprite, and 2 or more shows the count sprite. For example, two
        // infected Dashers with one possessed leaves a count of 1 and the enabled icon.
        DesherIcon.sprite = desher <= 0 ? DesherDisableIcon : desher <= 1 ? DesherEnableIcon : DesherCountIcon;
        JumperIcon.sprite = jumper <= 0 ? JumperDisableIcon : jumper <= 1 ? JumperEnableIcon : JumperCountIcon;
        ClimberIcon.sprite = climber <= 0 ? ClimberDisableIcon : climber <= 1 ? ClimberEnableIcon : ClimberCountIcon;
    }

}
