/*
 * Abstract singleton base for the application. On quit and on pause it runs a subclass Pre hook,
 * raises the matching event, then runs the Post hook, so subclasses can act both before and after
 * listeners. AwakeEx marks the app as genuine after yielding the base AwakeEx. Until then, OnGUI
 * shows a license message and quits the app once Time.time passes 5 seconds, if
 * quitAppIfNotGenuine is set.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class TordeRelApplication : TordeRel.SingletonInitializationBehaviour<TordeRelApplication>
{
	public delegate void ApplicationQuitEventHandler();

	public delegate void ApplicationPauseEventHandler(bool isPaused);

	public string applicationVersion;

	public bool isDemoVersion;

	public bool quitAppIfNotGenuine = true;

	public bool isDebugLoggingStatus;

	public bool isGenuineApp { get; private set; }

	public event ApplicationQuitEventHandler ApplicationQuitEvent;

	private void RaiseApplicationQuitEvent()
	{
		// An event with no subscribers is null, so it is checked before it is raised.
		if (this.ApplicationQuitEvent != null)
		{
			this.ApplicationQuitEvent();
		}
	}

	private void OnApplicationQuit()
	{
		PreOnApplicationQuit();
		RaiseApplicationQuitEvent();
		PostOnApplicationQuit();
	}

	protected abstract void PreOnApplicationQuit();

	protected abstract void PostOnApplicationQuit();

	public static void Quit()
	{
		Debug.Log("Quit");
		// Any exception from Application.Quit is only logged, not rethrown.
		try
		{
			Application.Quit();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message);
		}
	}

	public event ApplicationPauseEventHandler ApplicationPauseEvent;

	private void RaiseApplicationPauseEvent(bool isPaused)
	{
		if (this.ApplicationPauseEvent != null)
		{
			this.ApplicationPauseEvent(isPaused);
		}
	}

	private void OnApplicationPause(bool isPaused)
	{
		PreOnApplicationPause();
		RaiseApplicationPauseEvent(isPaused);
		PostOnApplicationPause();
	}

	protected abstract void PreOnApplicationPause();

	protected abstract void PostOnApplicationPause();

	protected override IEnumerable AwakeEx()
	{
		yield return base.AwakeEx();
		isGenuineApp = true;
	}

	private void OnGUI()
	{
		if (!isGenuineApp && quitAppIfNotGenuine)
		{
			GUI.Label(new Rect(4f, 4f, 300f, 100f), "No genuine license found!");
			if (Time.time > 5f)
			{
				Application.Quit();
				Debug.LogWarning("Quit because no genuine license was found");
			}
		}
	}
}
