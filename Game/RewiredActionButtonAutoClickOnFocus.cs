/*
 * Presses the button on its object as soon as the shared selected-button binding switches to it,
 * if the button can be pressed. HasChanged limits this to changes of that binding.
 */
using TordeRel;
using System.Collections;

public class RewiredActionButtonAutoClickOnFocus : InitializationBehaviour
{
    private RewiredButton actionButton;
    private IBinding<RewiredButton> selectedActionButton;

    protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(base.AwakeEx(), GetService(out actionButton), GetService<IBinding<RewiredButton>>(out selectedActionButton));
	}

	protected override void OnServiceChanged()
	{
		base.OnServiceChanged();
		if (HasChanged(selectedActionButton) && selectedActionButton.IsBound && selectedActionButton.Data == actionButton && actionButton.CanBePressed)
		{
			actionButton.PressExt();
		}
	}
}
