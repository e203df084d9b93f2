/*
 * Closes the controls screen by clearing showControls on the Ingame service, either when clicked
 * or when Rewired's Cancel action is just pressed.
 */
using TordeRel;
using System.Collections;

public class ExitControlsScreenButton : CSButton<Ingame>
{
    Rewired.Player player;
    protected override IEnumerable AwakeEx()
    {
        yield return base.AwakeEx();

        player = Rewired.ReInput.players.GetPlayer(0);
    }

    /// <summary>
    /// Cancel is listened to only between enable and disable, so disabled instances ignore it.
    /// </summary>
    protected override void OnEnableEx()
    {
        base.OnEnableEx();
        player.AddInputEventDelegate(Clicked, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Cancel");
    }

    protected override void OnDisableEx()
    {
        base.OnDisableEx();
        player.RemoveInputEventDelegate(Clicked, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Cancel");
    }

    void Clicked(Rewired.InputActionEventData data)
    {
        OnClicked();
    }

    protected override void OnClicked()
    {
        service.showControls = false;
    }
}
