/*
 * Static helpers that read or set the enabled flag of the first component of a given type on a
 * GameObject. The Enable and Disable variants forward to the matching setter. A GameObject without
 * that component is left as it is, with no error.
 */
using UnityEngine;

public class ComponentEnabler
{
	public static bool IsEnabled<T>(GameObject o) where T : Behaviour
	{
		T component = o.GetComponent<T>();
		// The cast to object makes this a plain reference check rather than Unity's overloaded
		// null test.
		return (object)component != null && component.enabled;
	}

	public static void Enable<T>(GameObject o) where T : Behaviour
	{
		SetEnabled<T>(o, true);
	}

	public static void Disable<T>(GameObject o) where T : Behaviour
	{
		SetEnabled<T>(o, false);
	}

	public static void SetEnabled<T>(GameObject o, bool isEnabled) where T : Behaviour
	{
		T component = o.GetComponent<T>();
		if ((object)component != null)
		{
			component.enabled = isEnabled;
		}
	}

	public static void EnableCollider(GameObject o)
	{
		SetEnabledCollider(o, true);
	}

	public static void DisableCollider(GameObject o)
	{
		SetEnabledCollider(o, false);
	}

	public static void SetEnabledCollider(GameObject o, bool isEnabled)
	{
		Collider component = o.GetComponent<Collider>();
		if (component != null)
		{
			component.enabled = isEnabled;
		}
	}

	public static void EnableRenderer(GameObject o)
	{
		SetEnabledRenderer(o, true);
	}

	public static void DisableRenderer(GameObject o)
	{
		SetEnabledRenderer(o, false);
	}

	public static void SetEnabledRenderer(GameObject o, bool isEnabled)
	{
		Renderer component = o.GetComponent<Renderer>();
		if (component != null)
		{
			component.enabled = isEnabled;
		}
	}
}
