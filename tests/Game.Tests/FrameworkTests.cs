/*
 * Exercises the initialization framework through small behaviours that record into the shared
 * Events list. A Service steps through nested enumerables in AwakeEx. A Dependent waits on the
 * service and hears of its changes. A binding maps a service found by name, and two singletons
 * register and unregister. Tests drive time with Host.Frame and Host.Frames and compare the
 * recorded order, so every step that adds to Events is part of an expected sequence.
 */
using System.Collections;
using System.Collections.Generic;
using TordeRel;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

public class FrameworkTests : WorldTest
{
    /// <summary>
    /// Static so the behaviours can write to it without a reference to the test; the constructor
    /// clears it, and xUnit builds a new test object for each test.
    /// </summary>
    public static readonly List<string> Events = new List<string>();

    public class Service : InitializationBehaviour
    {
        public int value;

        /// <summary>
        /// Yields a nested enumerable, a frame-end wait and the base initialization in turn, so
        /// 'service ready' is recorded only after all three have run and the Dependent's wait on
        /// this service cannot end sooner.
        /// </summary>
        protected override IEnumerable AwakeEx()
        {
            Events.Add("service starts");
            yield return Nested();
            yield return new WaitForEndOfFrame();
            yield return base.AwakeEx();
            Events.Add("service ready");
        }

        private IEnumerable Nested()
        {
            yield return null;
            Events.Add("service nested");
        }
    }

    public class Dependent : InitializationBehaviour
    {
        public Service service;
        public int changes;

        protected override IEnumerable AwakeEx()
        {
            // GetService assigns service at once, before any frame runs, which the first test
            // checks straight after AddComponent; WaitAll then holds initialization until both the
            // base step and the service are done.
            yield return WaitAll(base.AwakeEx(), GetService(out service));
            Events.Add("dependent ready");
        }

        protected override void OnEnableEx()
        {
            Events.Add("dependent enabled with " + service.value);
        }

        /// <summary>
        /// Called once when initialization completes, with HasChanged false, and then once per
        /// frame in which the service was marked changed, however many SetChanged calls that frame
        /// had.
        /// </summary>
        protected override void OnServiceChanged()
        {
            changes++;
            Events.Add("changed " + HasChanged(service));
        }
    }

    public class NamedBinding : ServiceToBinding<Service, string>
    {
        /// <summary>
        /// Turns the bound Service into its object name and value, e.g. a service named Source with
        /// value 1 gives 'Source 1'.
        /// </summary>
        protected override string GetData(Service source)
        {
            return source.name + " " + source.value;
        }
    }

    public class Managers : SingletonMonoBehaviour<Managers>
    {
    }

    public class Registry : SingletonInitializationBehaviour<Registry>
    {
    }

    public FrameworkTests()
    {
        Events.Clear();
    }

    [Fact]
    public void AServiceIsReadyBeforeItsDependentAndTellsItOfChanges()
    {
        var service = new GameObject("Service").AddComponent<Service>();
        service.value = 3;
        var dependent = new GameObject("Dependent").AddComponent<Dependent>();
        Assert.Same(service, dependent.service);
        Assert.False(dependent.IsInitialized());

        // Five frames are enough for the whole chain; the expected list has the service finish
        // before the dependent, and OnEnableEx run after initialization and see value 3.
        Host.Frames(5);
        Assert.True(dependent.IsInitialized());
        Assert.Equal(new[] { "service starts", "service nested", "service ready", "dependent ready",
            "dependent enabled with 3", "changed False" }, Events);
        Assert.Equal(1, dependent.changes);

        // Two marks in one frame yield a single notification, now with HasChanged true, and frames
        // without a mark add none.
        service.SetChanged();
        service.SetChanged();
        Host.Frame();
        Assert.Equal(2, dependent.changes);
        Assert.Equal("changed True", Events[Events.Count - 1]);
        Host.Frames(3);
        Assert.Equal(2, dependent.changes);
    }

    [Fact]
    public void WaitAllEndsAfterItsSlowestRoutine()
    {
        var behaviour = new GameObject("Runner").AddComponent<Service>();
        var done = new List<string>();
        // Service only hosts the routine; its own initialization does not touch done.
        behaviour.StartCoroutine(Run(done));

        // Wait(1) finishes within two frames while Wait(4) does not; after five frames the slow
        // one is done and WaitAll lets Run add 'all'.
        Host.Frames(2);
        Assert.Equal(new[] { "fast" }, done);
        Host.Frames(3);
        Assert.Equal(new[] { "fast", "slow", "all" }, done);
    }

    private static IEnumerable Run(List<string> done)
    {
        yield return InitializationBehaviour.WaitAll(Wait(1, "fast", done), Wait(4, "slow", done));
        done.Add("all");
    }

    private static IEnumerable Wait(int frames, string name, List<string> done)
    {
        for (var i = 0; i < frames; i++) yield return null;
        done.Add(name);
    }

    [Fact]
    public void AStoppedRoutineGoesNoFurther()
    {
        var behaviour = new GameObject("Runner").AddComponent<Service>();
        var done = new List<string>();
        var handle = behaviour.StartCoroutine(Wait(3, "late", done));
        Host.Frame();
        // Stopped after one of its three frames, so the routine never reaches its Add.
        handle.Stop();
        Host.Frames(5);
        Assert.Empty(done);
    }

    [Fact]
    public void ABindingMapsTheServiceFoundByName()
    {
        var other = new GameObject("Other").AddComponent<Service>();
        var source = new GameObject("Source").AddComponent<Service>();
        source.value = 1;
        var bindingObject = new GameObject("Binding");
        // The object is inactive while the component is added so that SourceName can be set before
        // the binding looks for its source on activation.
        bindingObject.SetActive(false);
        var binding = bindingObject.AddComponent<NamedBinding>();
        SetField(binding, "SourceName", "Source");
        bindingObject.SetActive(true);

        Host.Frames(5);
        Assert.True(binding.IsBound);
        Assert.Equal("Source 1", binding.Data);

        source.value = 2;
        source.SetChanged();
        // Marking the other service changed in the same frame must not replace the data, so the
        // binding follows only the service named Source.
        other.SetChanged();
        Host.Frame();
        Assert.Equal("Source 2", binding.Data);
    }

    [Fact]
    public void TheSingletonsRegisterAndUnregister()
    {
        // Managers.Instance creates the singleton on demand, and destroying its object unregisters
        // it.
        Assert.False(Managers.DoesInstanceExist());
        var managers = Managers.Instance;
        Assert.NotNull(managers);
        Assert.True(Managers.DoesInstanceExist());
        Assert.Same(managers, Managers.Instance);
        Object.DestroyImmediate(managers.gameObject);
        Assert.False(Managers.DoesInstanceExist());

        Assert.False(Registry.DoesSingletonInstanceExist());
        // Registry is registered only after a frame of initialization, not on AddComponent.
        var registry = new GameObject("Registry").AddComponent<Registry>();
        Host.Frame();
        Assert.Same(registry, Registry.instance);
        Object.DestroyImmediate(registry.gameObject);
        Assert.False(Registry.DoesSingletonInstanceExist());
        Assert.True(Registry.instance == null);
    }
}
