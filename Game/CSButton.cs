/*
 * Base for components that run an overridable OnClicked when a UI Button on the same object is
 * clicked. AwakeEx caches the Button. The listener is added on enable and removed on disable, so
 * clicks reach OnClicked only while the component is enabled. The generic variants also fetch one
 * or two injected services during the same AwakeEx wait.
 */
using System.Collections;
using TordeRel;
using UnityEngine;
using UnityEngine.UI;
using UIButton = UnityEngine.UI.Button;

public abstract class CSButton : InitializationBehaviour
{
	private UIButton button;

	protected abstract void OnClicked();

	protected override IEnumerable AwakeEx()
	{
		button = GetComponent<UIButton>();
		yield return WaitAll(base.AwakeEx());
	}

	protected override void OnEnableEx()
	{
		base.OnEnableEx();
		// Without a Button on this object no listener is added, and OnClicked is never raised from
		// here.
		if (button != null)
		{
			button.onClick.AddListener(OnClicked);
		}
	}

	protected override void OnDisableEx()
	{
		if (button != null)
		{
			button.onClick.RemoveListener(OnClicked);
		}
		base.OnDisableEx();
	}

	private void _OnClicked()
	{
		if (button == null || button.interactable)
		{
			OnClicked();
		}
	}
}
public abstract class CSButton<T> : CSButton
{
	[Injected]
	protected T service;

	protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(base.AwakeEx(), GetService<T>(out service));
	}
}
public abstract class CSButton<T, T2> : CSButton
{
	[Injected]
	protected T service;

	[Injected]
	protected T2 service2;

	protected override IEnumerable AwakeEx()
	{
		yield return WaitAll(base.AwakeEx(), GetService<T>(out service), GetService<T2>(out service2));
	}
}
