/*
 * Tests the gamers network three ways: a real level run where the GOG Galaxy implementation is
 * unavailable, a test implementation whose sign-in the test controls, and the setup that picks an
 * implementation and names achievements from fields. Reports go through the static GamersNetwork
 * calls. Results are read from the implementation's reports list or from Host.Log.
 */
using System.Collections.Generic;
using TordeRel.GamersNetwork;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements and leaderboards through the gamers network, where no player signs in.
/// </summary>
public class GamersNetworkTests : LevelTest
{
    [Fact]
    public void AnAccomplishedLevelReportsItsAchievementsAndSignedOutNothingIsShown()
    {
        Assert.Contains("[GamersNetwork]: GOG Galaxy not available: NotAvailable", Host.Log);
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Run("press SimulateButton");
        Run("frames 2");
        // Every vehicle is sent into every checkpoint's trigger, which accomplishes the level
        // without simulating the crossing; RequireReceiver makes a checkpoint without an
        // OnTriggerEnter handler show up as an error, which the last assertion would catch.
        foreach (var checkpoint in Bridge.GetCheckpoints())
        {
            foreach (var vehicle in Bridge._vehicles.ToArray())
            {
                checkpoint.gameObject.SendMessage("OnTriggerEnter", vehicle.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
            }
        }
        Run("frames 2");

        Assert.Contains("Achievement: FirstLevelNotBuiltForRequirements 100%", Host.Log);
        Assert.Contains("[GamersNetwork]: achievement FirstLevelNotBuiltForRequirements not reported: PlayerNotAuthenticated", Host.Log);
        Assert.False(Level.IsAchievementPopupShowing());
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));
    }
}

/// <summary>
/// The network's rules for reports, on an implementation that a test signs in.
/// </summary>
public class GamersNetworkRuleTests : WorldTest
{
    private class TestImplementation : GamersNetworkImplementationBase
    {
        /// <summary>
        /// Feeds allowReportLater; when true the network keeps reports made while signed out, when
        /// false it drops them, as the two rule tests show.
        /// </summary>
        public bool reportLater = true;
        public bool signedIn;
        public readonly List<string> reports = new List<string>();

        public override bool allowReportLater { get { return reportLater; } }
        public override string GetImplementationID() { return "Test"; }
        public override string GetDisplayName() { return "Test"; }
        public override GamersNetworkImplementationFeatures GetSupportedFeatures() { return new GamersNetworkImplementationFeatures(); }
        public override bool IsPlayerAuthenticated() { return signedIn; }

        /// <summary>
        /// Keeps the callbacks in the base's _callbacks so SignIn can raise playerAuthenticated
        /// later.
        /// </summary>
        public override GamersNetworkError Initialize(GamersNetwork gamersNetwork, GamersNetwork.Callbacks callbacks)
        {
            _callbacks = callbacks;
            return GamersNetworkError.Success;
        }

        public void SignIn()
        {
            signedIn = true;
            _callbacks.playerAuthenticated();
        }

        /// <summary>
        /// Records each report as the achievement ID and percent, so a 100 percent report for A
        /// reads 'A 100'.
        /// </summary>
        public override GamersNetworkError ReportAchievement(Achievement achievement, float percent)
        {
            reports.Add(achievement.achievementID + " " + percent);
            return GamersNetworkError.Success;
        }
    }

    private class TestNetwork : GamersNetwork
    {
        protected override GamersNetworkError _AddImplementations()
        {
            // Takes the TestImplementation from its own GameObject, so the constructor must add
            // that component to the same object.
            AddImplementation(GetComponent<TestImplementation>());
            return GamersNetworkError.Success;
        }
    }

    private readonly TestImplementation implementation;

    public GamersNetworkRuleTests()
    {
        var go = new GameObject("GamersNetwork");
        implementation = go.AddComponent<TestImplementation>();
        // Only achievement A is listed, so a report for any other ID has nothing to attach to.
        go.AddComponent<TestNetwork>().achievements = new[] { new Achievement { achievementID = "A" } };
        GamersNetwork.Initialize();
    }

    [Fact]
    public void AReportIsKeptWhileSignedOutAndSentOnceOnSignIn()
    {
        // Both reports for A come while signed out; on sign-in only the latest percent, 100, is
        // sent, once, and the unlisted ID is never sent.
        GamersNetwork.ReportAchievement("A", 50);
        GamersNetwork.ReportAchievement("A", 100);
        GamersNetwork.ReportAchievement("Unlisted", 100);
        Assert.Empty(implementation.reports);

        implementation.SignIn();
        Assert.Equal(new[] { "A 100" }, implementation.reports);
        Assert.Equal(100, GamersNetwork.GetAchievement("A").percent);
    }

    [Fact]
    public void AReportThatCannotWaitIsDroppedWhileSignedOut()
    {
        // With reporting later refused, the report is dropped at once and the later sign-in has
        // nothing to send.
        implementation.reportLater = false;
        GamersNetwork.ReportAchievement("A", 100);
        implementation.SignIn();
        Assert.Empty(implementation.reports);
        Assert.Contains("[GamersNetwork]: achievement A not reported: PlayerNotAuthenticated", Host.Log);
    }
}

/// <summary>
/// The game's network picks its implementation, and names its achievements and leaderboards.
/// </summary>
public class GamersNetworkSetupTests : WorldTest
{
    private class Named
    {
        public BridgeAchievement First = new BridgeAchievement();
    }

    private class MoreNamed : Named
    {
        public BridgeAchievement Unset;
        public BridgeAchievement Second = new BridgeAchievement();
    }

    [Fact]
    public void TheDebugImplementationIsTakenWhenAsked()
    {
        var go = new GameObject("GamersNetwork");
        go.AddComponent<GamersNetworkImplementation_GOG>();
        go.AddComponent<GamersNetworkImplementation_Debug>();
        // Both implementations sit on the object; with the flag set the Debug one is chosen, and
        // its unavailability is what gets logged.
        go.AddComponent<BridgeConstructorGamersNetwork>().useDebugImplementation = true;
        GamersNetwork.Initialize();
        Assert.Contains("[GamersNetwork]: Debug not available: NotAvailable", Host.Log);
    }

    [Fact]
    public void EveryMemberOfTheObjectIsNamedAndAnUnsetOneSkipped()
    {
        // Typed as the base class but built as MoreNamed, so Set must name the derived fields as
        // well as the inherited First, and pass over the null Unset without failing.
        Named named = new MoreNamed();
        MemberNames.Set(named);
        Assert.Equal("First", named.First.MemberName);
        Assert.Equal("Second", ((MoreNamed)named).Second.MemberName);
    }
}
