using UnityEngine;

/// <summary>
/// Routes the simulation toolbar's buttons to the Ingame on this object's root.
/// </summary>
public class SimulationMenuButtonHandler : ButtonHandler
{
    Ingame ingame;

    void Start()
    {
        ingame = transform.root.GetComponent<Ingame>();
    }

    public override void OnButtonPressed(Button button)
    {
        switch (button.name)
        {
            case "EditButton":
                ingame.SetNormalState();
                break;
        }
    }

    public override void OnButtonEntered(Button button)
    {
    }

    public override void OnButtonExited(Button button)
    {
    }
}
