using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TordeRel;
using UnityEngine;

/// <summary>
/// The bridge: registry and factory of its joints and links, the rules of building, the costs
/// and the settings of the links. A plane unit is two world units, and the plane's x runs along
/// the world's -x, which the level's camera, looking along -z, shows to the right.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/BridgeController")]
public class BridgeController : SingletonInitializationBehaviour<BridgeController>
{
    public enum CollisionPrecision
    {
        disabled,
        fast,
        precise
    }

    /// <summary>
    /// The engine's quality levels, in their order: AdjustWaterQuality names four of them.
    /// </summary>
    public enum GraphicsQuality
    {
        Fastest,
        Fast,
        Simple,
        Good,
        Beautiful,
        Fantastic
    }

    /// <summary>
    /// Vertex data of a batched link: a colour and a position along the link per vertex.
    /// </summary>
    public class LinkVertexData
    {
        public Color[] color;
        public float[] localPos;
    }

    private const float PlaneToWorldScale = 2f;
    private const float JointPositionEpsilon = 0.01f;

    public GameObject BridgeLinkPrefab;
    public GameObject BridgeJointPrefab;
    public GameObject BridgeLinkPrefab_Concrete_Lower;
    public GameObject BridgeLinkPrefab_Concrete_Tunnel;
    public GameObject BridgeLinkPrefab_Concrete_Upper;
    public GameObject achievementPopupGUIPrefab;

    public BridgeLinkMaterialSet Wood_Materials;
    public BridgeLinkMaterialSet Steel_Materials;
    public BridgeLinkMaterialSet Cable_Materials;
    public BridgeLinkMaterialSet Concrete_Materials;

    /// <summary>
    /// Costs per unit of length.
    /// </summary>
    public float Wood_Costs = 100;
    public float Steel_Costs = 200;
    public float Cable_Costs = 150;
    public float Concrete_Costs = 400;

    public float Wood_MaxLength = 5;
    public float Steel_MaxLength = 4;
    public float Cable_MaxLength = 12;
    public float Concrete_MaxLength = 8;

    /// <summary>
    /// Mass per unit of length.
    /// </summary>
    public float Wood_Mass = 1;
    public float Steel_Mass = 2;
    public float Cable_Mass = 0.5f;
    public float Concrete_Mass = 10;

    /// <summary>
    /// At most this many links; 0 means no limit.
    /// </summary>
    public int MaximumAllowedLinks;

    public float MinOverlappingLinkAngle = 5;
    public float MinOverlappingLinkJointDistance = 0.25f;

    public bool batchableLinks;
    public bool showStress;
    public CollisionPrecision linkCollisionPrecision = CollisionPrecision.disabled;
    public float RigidbodyDragStrength = 0.1f;
    public float wheelSuspensionFriction = 0.1f;
    public float decelerateIfClimbing = 1;

    public Color StressColorMin = Color.green;
    public Color StressColorMax = Color.red;
    public AnimationCurve stressColorAlpha = AnimationCurve.Linear(0, 0, 1, 1);
    public float LinkForceSmoothFactor = 4;
    public float LinkForceSmoothFactorColor = 4;

    public float Score_LevelBase = 1000;
    public float Score_LevelPerTotalMoney = 0.5f;
    public float Score_PerMoneyLeft = 1;
    public float Score_LevelBase_Truck = 2000;
    public float Score_LevelPerTotalMoney_Truck = 0.5f;
    public float Score_PerMoneyLeft_Truck = 1;
    public float Score_LevelBase_Juggernaut = 3000;
    public float Score_LevelPerTotalMoney_Juggernaut = 0.5f;
    public float Score_PerMoneyLeft_Juggernaut = 1;

    /// <summary>
    /// A link's force per unit it is stretched or pressed, and the force that breaks it.
    /// </summary>
    public float Wood_Stiffness = 1000;
    public float Steel_Stiffness = 2000;
    public float Cable_Stiffness = 1500;
    public float Concrete_Stiffness = 5000;
    public float Wood_BreakForce = 200;
    public float Steel_BreakForce = 400;
    public float Cable_BreakForce = 300;
    public float Concrete_BreakForce = 2000;

    /// <summary>
    /// In plane units per second squared, downwards.
    /// </summary>
    public float GravityAcceleration = 9.81f;

    /// <summary>
    /// The speed no rigid body of the simulation goes beyond, in world units per second.
    /// </summary>
    public const float MaximumVelocity = 50;

    /// <summary>
    /// The vehicles of the level, the car's first, then the truck's and the juggernaut's; the
    /// simulation runs those of currentVehicle from the level's BridgeStart.
    /// </summary>
    public VehicleSpecs[] vehicleSpecs;
    public VehicleId currentVehicle = VehicleId.Car;
    public List<Vehicle> _vehicles = new List<Vehicle>();

    public GameObject checkpointVisualizationPrefab;
    public GameObject finalCheckpointVisualizationPrefab;
    public GameObject easterworldCheckpointVisualizationPrefab;
    public GameObject halloweenworldCheckpointVisualizationPrefab;
    public GameObject checkpointReachedEffectPrefab;
    public GameObject checkpointPassedEffectPrefab;

    /// <summary>
    /// Raised when the player has built a link.
    /// </summary>
    public event Action LinkAdded;

    private readonly List<BridgeLink> links = new List<BridgeLink>();
    private readonly List<BridgeJoint> joints = new List<BridgeJoint>();

    public bool isSimulationRunning { get; private set; }

    public bool isBridgeIntact { get; private set; }

    /// <summary>
    /// The bridge as it was built when the simulation started, to go back to.
    /// </summary>
    private List<BridgeLinkSaveData> bridgeBeforeSimulation;
    private bool levelAccomplished;

    protected override IEnumerable AwakeEx()
    {
        isBridgeIntact = true;
        yield return base.AwakeEx();

        // The level's own joints, such as its anchors, are part of the bridge from the start.
        foreach (var joint in FindObjectsOfType<BridgeJoint>())
        {
            RegisterJoint(joint);
        }
    }

    /// <summary>
    /// The graphics quality this machine runs at: the engine's current quality level.
    /// </summary>
    public static GraphicsQuality GetGraphicsQuality()
    {
        return (GraphicsQuality)QualitySettings.GetQualityLevel();
    }

    #region Coordinates

    public static Vector3 CoordWorld(Vector2 planePosition)
    {
        return new Vector3(-planePosition.x * PlaneToWorldScale, planePosition.y * PlaneToWorldScale, 0);
    }

    public static Vector2 CoordPlane(Vector3 worldPosition)
    {
        return new Vector2(-worldPosition.x / PlaneToWorldScale, worldPosition.y / PlaneToWorldScale);
    }

    public static Vector3 PlaneToWorldCoord(Vector2 planePosition)
    {
        return CoordWorld(planePosition);
    }

    public static Vector2 WorldToPlaneCoord(Vector3 worldPosition)
    {
        return CoordPlane(worldPosition);
    }

    public static bool AreJointPositionsTheSame(Vector2 a, Vector2 b)
    {
        return Vector2.Distance(a, b) < JointPositionEpsilon;
    }

    /// <summary>
    /// Both ends of the link are on the ground's level, y = 0.
    /// </summary>
    public static bool IsOnZeroLevel(BridgeLinkSaveData link)
    {
        return Mathf.Abs(link.posFrom.y) < JointPositionEpsilon && Mathf.Abs(link.posTo.y) < JointPositionEpsilon;
    }

    #endregion

    #region Elements

    public void RegisterLink(BridgeLink link)
    {
        if (!links.Contains(link))
        {
            links.Add(link);
        }
    }

    public void UnregisterLink(BridgeLink link)
    {
        links.Remove(link);
    }

    private void RegisterJoint(BridgeJoint joint)
    {
        if (!joints.Contains(joint))
        {
            joint.SetBridgeController(this);
            joints.Add(joint);
        }
    }

    private IEnumerable<BridgeLink> BuiltLinks
    {
        get { return links.Where(l => l != null && !l.IsBuildingUIElement); }
    }

    public List<BridgeConstructionElement> GetAllConstructionElements()
    {
        var elements = new List<BridgeConstructionElement>(links);
        elements.AddRange(joints);
        return elements;
    }

    public bool IsEmptyBridge()
    {
        return !BuiltLinks.Any();
    }

    public int GetTotalLinkCount()
    {
        return BuiltLinks.Count();
    }

    /// <summary>
    /// The built links as they are saved; preview links are left out.
    /// </summary>
    public List<BridgeLinkSaveData> GetCurrentBridgeLinks()
    {
        return BuiltLinks.Select(l => l.GetSaveData()).ToList();
    }

    /// <summary>
    /// A joint at the position, preferring a built joint to a preview joint.
    /// </summary>
    public BridgeJoint GetJointAt(Vector2 position)
    {
        BridgeJoint preview = null;
        foreach (var joint in joints)
        {
            if (!AreJointPositionsTheSame(joint.GetOriginalPos(), position)) continue;
            if (!joint.IsBuildingUIElement) return joint;
            preview = joint;
        }
        return preview;
    }

    public bool IsJointAtPos(Vector2 position, BridgeJoint jointToIgnore)
    {
        return joints.Any(j => j != jointToIgnore && AreJointPositionsTheSame(j.GetOriginalPos(), position));
    }

    public bool GetNearestJointPosition(Vector2 position, ref Vector2 jointPosition)
    {
        return GetNearestJointPositionPS(position, ref jointPosition, -1, null) != null;
    }

    /// <summary>
    /// The built joint nearest to the position, not farther than maxDistance (a negative one
    /// means any distance), leaving out the excluded joints.
    /// </summary>
    public BridgeJoint GetNearestJointPositionPS(Vector2 position, ref Vector2 jointPosition, float maxDistance, List<BridgeJoint> exclude)
    {
        BridgeJoint nearest = null;
        var nearestDistance = maxDistance < 0 ? Mathf.Infinity : maxDistance;
        foreach (var joint in joints)
        {
            if (joint.IsBuildingUIElement || (exclude != null && exclude.Contains(joint))) continue;
            var distance = Vector2.Distance(joint.GetOriginalPos(), position);
            if (distance <= nearestDistance)
            {
                nearest = joint;
                nearestDistance = distance;
            }
        }
        if (nearest != null)
        {
            jointPosition = nearest.GetOriginalPos();
        }
        return nearest;
    }

    #endregion

    #region Building

    public float GetMaxLength(BridgeLinkType type)
    {
        switch (type)
        {
            case BridgeLinkType.Wood: return Wood_MaxLength;
            case BridgeLinkType.Steel: return Steel_MaxLength;
            case BridgeLinkType.Cable: return Cable_MaxLength;
            case BridgeLinkType.Concrete: return Concrete_MaxLength;
            default: return 0;
        }
    }

    public float GetMass(BridgeLinkType type)
    {
        switch (type)
        {
            case BridgeLinkType.Wood: return Wood_Mass;
            case BridgeLinkType.Steel: return Steel_Mass;
            case BridgeLinkType.Cable: return Cable_Mass;
            case BridgeLinkType.Concrete: return Concrete_Mass;
            default: return 0;
        }
    }

    public bool IsValidLinkBuildLength(BridgeLinkType type, float length)
    {
        return length > 0 && length <= GetMaxLength(type) + JointPositionEpsilon;
    }

    /// <summary>
    /// A link may end at an existing joint, or at a free position that no built link runs
    /// through. The links of jointToIgnore, the joint being moved, do not block.
    /// </summary>
    public bool CanAddLinkAtPosition(BridgeLinkType type, Vector2 position, bool isForBuildingUi, BridgeJoint jointToIgnore)
    {
        var joint = GetJointAt(position);
        if (joint != null && !joint.IsBuildingUIElement && joint != jointToIgnore)
        {
            return true;
        }
        return !BuiltLinks.Any(l => (jointToIgnore == null || !jointToIgnore.GetLinks().Contains(l))
                                    && l.IsPositionBlocked(position, MinOverlappingLinkJointDistance));
    }

    /// <summary>
    /// A link needs two different ends within the material's length, and may not lie on a built
    /// link other than linkToIgnore.
    /// </summary>
    public bool CanAddLink(BridgeLinkType type, Vector2 from, Vector2 to, bool isForBuildingUi, BridgeLink linkToIgnore)
    {
        if (AreJointPositionsTheSame(from, to) || !IsValidLinkBuildLength(type, (to - from).magnitude))
        {
            return false;
        }
        return !BuiltLinks.Any(l => l != linkToIgnore && l.DoesOverlap(from, to));
    }

    public BridgeJoint AddJoint(Vector2 position, bool isBuildingUI)
    {
        var go = Poolable.Instantiate(BridgeJointPrefab, CoordWorld(position), Quaternion.identity);
        go.SetActive(true);
        var joint = go.GetComponent<BridgeJoint>();
        joint.SetOriginalPosition(position);
        joint.IsBuildingUIElement = isBuildingUI;
        RegisterJoint(joint);
        return joint;
    }

    /// <summary>
    /// Builds a link between the joints at the two positions, making the joints that are not
    /// there yet. A built link (not a preview) records its removal as the undo step when
    /// addUndoStep is set, and tells of the change when notify is set.
    /// </summary>
    public BridgeLink AddLink(BridgeLinkType type, Vector2 from, Vector2 to, BuildTrackMode trackMode, bool isBuildingUI, bool addUndoStep, bool notify)
    {
        var jointFrom = GetJointFor(from, isBuildingUI);
        var jointTo = GetJointFor(to, isBuildingUI);
        if (trackMode == BuildTrackMode.None)
        {
            trackMode = IsTrackLink(new BridgeLinkSaveData(type, from, to, trackMode)) ? BuildTrackMode.Track : BuildTrackMode.NoTrack;
        }

        var go = Poolable.Instantiate(BridgeLinkPrefab, CoordWorld(from), Quaternion.identity);
        go.SetActive(true);
        var link = go.GetComponent<BridgeLink>();
        link.Init(type, jointFrom, jointTo, trackMode, isBuildingUI);

        if (!isBuildingUI)
        {
            if (addUndoStep)
            {
                AddRemoveLinkUndoStep(from, to, link.IsTrack);
            }
            if (notify)
            {
                LinkAdded.InvokeNullChecked();
                FireBridgeChangedEvent();
            }
        }
        UpdateMoneyLeft();
        return link;
    }

    public void AddLinkWithChangeNotification(BridgeLinkType type, Vector2 from, Vector2 to, BuildTrackMode trackMode, bool isBuildingUI = false, bool addUndoStep = true)
    {
        AddLink(type, from, to, trackMode, isBuildingUI, addUndoStep, true);
    }

    private BridgeJoint GetJointFor(Vector2 position, bool isBuildingUI)
    {
        var joint = GetJointAt(position);
        if (joint != null && (isBuildingUI || !joint.IsBuildingUIElement))
        {
            return joint;
        }
        return AddJoint(position, isBuildingUI);
    }

    /// <summary>
    /// A link is a track when the track rules of the input settings say so.
    /// </summary>
    public bool IsTrackLink(BridgeLinkSaveData linkSaveData)
    {
        var constraints = GameInputController.instance.autoTrackBuildConstraints;
        return AutoTrackBuildMode.IsTrack(linkSaveData, constraints.maxAngleToXAxis, constraints.maxAngleToExistingTrack,
            GetJointAt, v => CoordPlane(v));
    }

    public bool IsRemovableElement(BridgeConstructionElement element)
    {
        var joint = element as BridgeJoint;
        return element != null && !element.IsBuildingUIElement && (joint == null || !joint.Grounded);
    }

    public void RemoveElementWithChangeNotification(BridgeConstructionElement element)
    {
        var link = element as BridgeLink;
        if (link != null)
        {
            RemoveLink(link, true);
        }
        var joint = element as BridgeJoint;
        if (joint != null)
        {
            UndoStack.instance.StartUndoGroup();
            foreach (var jointLink in joint.GetLinks().ToArray())
            {
                RemoveLink(jointLink, true);
            }
            UndoStack.instance.EndUndoGroup();
        }
        FireBridgeChangedEvent();
    }

    public void RemoveLink(Vector2 from, Vector2 to, bool addUndoStep)
    {
        var link = BuiltLinks.FirstOrDefault(l =>
            (AreJointPositionsTheSame(l.GetJoint(0).GetOriginalPos(), from) && AreJointPositionsTheSame(l.GetJoint(1).GetOriginalPos(), to)) ||
            (AreJointPositionsTheSame(l.GetJoint(0).GetOriginalPos(), to) && AreJointPositionsTheSame(l.GetJoint(1).GetOriginalPos(), from)));
        if (link != null)
        {
            RemoveLink(link, addUndoStep);
        }
    }

    /// <summary>
    /// Removes the link, and its joints when no link is left on them and they are not grounded.
    /// </summary>
    public void RemoveLink(BridgeLink link, bool addUndoStep)
    {
        var from = link.GetJoint(0);
        var to = link.GetJoint(1);
        if (addUndoStep)
        {
            AddAddLinkUndoStep(from.GetOriginalPos(), to.GetOriginalPos(), link.LinkType, link.IsTrack);
        }
        link.DetachJoints();
        link.Destroy();
        RemoveJointIfUnused(from);
        RemoveJointIfUnused(to);
        UpdateMoneyLeft();
    }

    /// <summary>
    /// Removes every built link, so only the level's own joints stay.
    /// </summary>
    public void RemoveAllLinks()
    {
        foreach (var link in BuiltLinks.ToArray())
        {
            RemoveLink(link, false);
        }
    }

    private void RemoveJointIfUnused(BridgeJoint joint)
    {
        if (joint == null || joint.Grounded || joint.GetLinks().Count > 0) return;
        joints.Remove(joint);
        Poolable.Destroy(joint.gameObject);
    }

    /// <summary>
    /// Removes the preview links and joints of the link being built.
    /// </summary>
    public void DestroyAllBuildingUIElements()
    {
        foreach (var link in links.Where(l => l.IsBuildingUIElement).ToArray())
        {
            link.DetachJoints();
            link.Destroy();
        }
        foreach (var joint in joints.Where(j => j.IsBuildingUIElement).ToArray())
        {
            joints.Remove(joint);
            Poolable.Destroy(joint.gameObject);
        }
        UpdateMoneyLeft();
    }

    /// <summary>
    /// Building starts again with the default material.
    /// </summary>
    public void RestoreMaterialSelection()
    {
        GameInputController.instance.SetCurrentBuildType(BridgeLinkType.OsmBridgeTypeDefault);
    }

    public void CancelBuild()
    {
        GameInputController.instance.CancelBuild();
    }

    public void AddAddLinkUndoStep(Vector2 from, Vector2 to, BridgeLinkType type, bool isTrack)
    {
        AddUndoStep(BridgeConstructionStep.Action.AddLink, from, to, type, isTrack);
    }

    public void AddRemoveLinkUndoStep(Vector2 from, Vector2 to, bool isTrack)
    {
        AddUndoStep(BridgeConstructionStep.Action.RemoveLink, from, to, default(BridgeLinkType), isTrack);
    }

    private void AddUndoStep(BridgeConstructionStep.Action action, Vector2 from, Vector2 to, BridgeLinkType type, bool isTrack)
    {
        UndoStack.instance.AddUndoStep(new BridgeConstructionStep(this)
        {
            action = action,
            posFrom = from,
            posTo = to,
            linkType = type,
            isTrack = isTrack ? BuildTrackMode.Track : BuildTrackMode.NoTrack
        });
    }

    public void FireBridgeChangedEvent()
    {
        SetChanged();
        UpdateMoneyLeft();
    }

    private static void UpdateMoneyLeft()
    {
        if (LevelController.DoesInstanceExist())
        {
            LevelController.Instance.SetRequireMoneyLeftUpdate();
        }
    }

    /// <summary>
    /// The total cost of the links; counts gets the number of links of each material.
    /// </summary>
    public int ComputeBridgeCosts(bool includeBuildingUI, ref BridgeLinkCounter counts)
    {
        counts.SetZero();
        var total = 0;
        foreach (var link in links.Where(l => includeBuildingUI || !l.IsBuildingUIElement))
        {
            total += link.GetCosts();
            counts[link.LinkType]++;
        }
        return total;
    }

    #endregion

    #region Saving

    public void SaveBridge(string path)
    {
        BridgeSerializer.SerializeBridge(path, new BridgeSaveData { Links = GetCurrentBridgeLinks() }, false);
    }

    /// <summary>
    /// Replaces the bridge with the saved one; a save that cannot be read leaves it as it is.
    /// </summary>
    public void LoadBridge(string path)
    {
        BridgeSerializer.DeserializeBridge(path, data =>
        {
            if (data != null) ReplaceBridge(data);
        });
    }

    public void LoadBridge(byte[] bytes)
    {
        BridgeSaveData data;
        bool upgraded;
        if (BridgeSerializer.DeserializeBridge(bytes, out data, out upgraded))
        {
            ReplaceBridge(data);
        }
    }

    private void ReplaceBridge(BridgeSaveData data)
    {
        RemoveAllLinks();
        foreach (var link in data.Links)
        {
            AddLink(link.linkType, link.posFrom, link.posTo, link.isTrack, false, false, false);
        }
        UndoStack.instance.ClearCurrentStack();
        FireBridgeChangedEvent();
    }

    #endregion

    #region Input

    /// <summary>
    /// True while the pointer is over a GUI element, which takes the clicks.
    /// </summary>
    public bool IsMouseOverGUI()
    {
        var camera = Camera.main;
        RaycastHit hit;
        return camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI"));
    }

    /// <summary>
    /// The frame rate is the engine's; nothing to request.
    /// </summary>
    public void RequestHighFPSNextFrame()
    {
    }

    #endregion

    #region Rendering

    public BridgeLinkMaterialSet GetMaterialSet(BridgeLinkType type, bool isTrack)
    {
        var trackSet = isTrack ? Dlc2Trains.Instance.GetRailTrackMaterialSet(type, batchableLinks) : null;
        if (trackSet != null) return trackSet;
        switch (type)
        {
            case BridgeLinkType.Steel: return Steel_Materials;
            case BridgeLinkType.Cable: return Cable_Materials;
            case BridgeLinkType.Concrete: return Concrete_Materials;
            default: return Wood_Materials;
        }
    }

    public LinkVertexData GetLinkVertexData(BridgeLinkType type, bool isTrack, Vector3[] meshVertices)
    {
        return new LinkVertexData
        {
            color = new Color[meshVertices.Length],
            localPos = meshVertices.Select(v => v.x).ToArray()
        };
    }

    public bool GetShowStress()
    {
        return showStress;
    }

    #endregion

    #region Simulation

    public int VehicleRunCount
    {
        get { return CurrentVehicleSpecs.runCount; }
    }

    private VehicleSpecs CurrentVehicleSpecs
    {
        get { return vehicleSpecs[(int)currentVehicle - (int)VehicleId.Car]; }
    }

    /// <summary>
    /// The free joints get their rigid bodies, the checkpoints start again and the vehicles are
    /// put at the level's start, one behind the other.
    /// </summary>
    public void StartSimulation()
    {
        DestroyAllBuildingUIElements();
        bridgeBeforeSimulation = GetCurrentBridgeLinks();
        isSimulationRunning = true;
        isBridgeIntact = true;
        levelAccomplished = false;
        foreach (var joint in joints.Where(j => !j.Grounded))
        {
            joint.EnableRigidbody(true, true);
        }
        foreach (var link in BuiltLinks)
        {
            link.OnSimulationEnabled();
        }
        foreach (var checkpoint in GetCheckpoints())
        {
            checkpoint.Reset();
        }

        var specs = CurrentVehicleSpecs;
        var start = FindObjectOfType<BridgeStart>();
        var startPosition = (start != null ? CoordPlane(start.transform.position) : Vector2.zero) + specs.StartPosOffset;
        for (int i = 0; i < specs.runCount; i++)
        {
            var go = Instantiate(specs.Prefab, CoordWorld(startPosition - new Vector2(i * specs.offsetBetweenVehicles, 0)), Quaternion.identity);
            go.SetActive(true);
            var vehicle = go.GetComponent<Vehicle>();
            vehicle.VehicleGameMass = specs.Mass;
            _vehicles.Add(vehicle);
        }
        PlaySound(specs.startingSound, null);
        PlaySound(specs.runningSound, null);
        LevelController.Instance.simulatedCount++;
        Debug.Log(string.Format("Simulation started with {0} {1}", specs.runCount, currentVehicle));
        SetChanged();
    }

    /// <summary>
    /// Back to editing: the vehicles go, and the bridge is as it was built.
    /// </summary>
    public void StopSimulation()
    {
        isSimulationRunning = false;
        StopVehicleSounds();
        foreach (var vehicle in _vehicles.Where(v => v != null))
        {
            Destroy(vehicle.gameObject);
        }
        _vehicles.Clear();
        foreach (var joint in joints)
        {
            joint.EnableRigidbody(false, true);
        }
        foreach (var link in links.ToArray())
        {
            RemoveLink(link, false);
        }
        foreach (var link in bridgeBeforeSimulation)
        {
            AddLink(link.linkType, link.posFrom, link.posTo, link.isTrack, false, false, false).OnSimulationDisabled();
        }
        Debug.Log("Simulation stopped");
        FireBridgeChangedEvent();
    }

    /// <summary>
    /// Each fixed step the links load their joints and the vehicles' wheels, and the joints
    /// pass the forces on to their rigid bodies.
    /// </summary>
    private void FixedUpdate()
    {
        if (!isSimulationRunning) return;
        foreach (var link in links.ToArray())
        {
            link.PhysicsUpdate();
        }
        foreach (var joint in joints)
        {
            joint.PhysicsUpdate();
        }
    }

    /// <summary>
    /// The level is accomplished once the vehicles have passed all of its checkpoints.
    /// </summary>
    private void Update()
    {
        if (!isSimulationRunning || levelAccomplished || GetCheckpoints().Count == 0 || !AllCheckpointsPassed()) return;
        levelAccomplished = true;
        LevelController.Instance.NotifyLevelAccomplished(currentVehicle);
        Debug.Log(string.Format("Level accomplished with {0}: score {1}", currentVehicle, LevelController.Instance.GetTotalScore()));
    }

    public List<Checkpoint> GetCheckpoints()
    {
        return FindObjectsOfType<Checkpoint>().ToList();
    }

    public int GetCheckpointCount()
    {
        return GetCheckpoints().Count;
    }

    public bool AllCheckpointsPassed()
    {
        return GetCheckpoints().All(c => c.IsPassed());
    }

    public static void LimitVelocity(Rigidbody rigidbody)
    {
        if (rigidbody != null && rigidbody.velocity.magnitude > MaximumVelocity)
        {
            rigidbody.velocity = rigidbody.velocity.normalized * MaximumVelocity;
        }
    }

    public Vector2 GetGravityAcceleration()
    {
        return new Vector2(0, -GravityAcceleration);
    }

    /// <summary>
    /// Negative when the link is stretched beyond its rest length, so that it pulls its joints
    /// together; a cable is never pressed.
    /// </summary>
    public float ComputeLinkForce(BridgeLinkType type, float restLength, float currentLength)
    {
        var force = GetByMaterial(type, Wood_Stiffness, Steel_Stiffness, Cable_Stiffness, Concrete_Stiffness) * (restLength - currentLength);
        return type == BridgeLinkType.Cable ? Mathf.Min(force, 0) : force;
    }

    public float GetBreakForce(BridgeLinkType type)
    {
        return GetByMaterial(type, Wood_BreakForce, Steel_BreakForce, Cable_BreakForce, Concrete_BreakForce);
    }

    private static float GetByMaterial(BridgeLinkType type, float wood, float steel, float cable, float concrete)
    {
        switch (type)
        {
            case BridgeLinkType.Steel: return steel;
            case BridgeLinkType.Cable: return cable;
            case BridgeLinkType.Concrete: return concrete;
            default: return wood;
        }
    }

    public void _NotifyBridgeLinkBroken()
    {
        isBridgeIntact = false;
        Debug.Log("A link broke");
        LateUpdateTutorials.NotifyBridgeBroken();
        SetChanged();
    }

    public void PlayVehicleReachedGoalSound()
    {
        PlaySound(CurrentVehicleSpecs.reachedGoalSound, null);
    }

    public void PlayVehicleExplodedSound(Transform source)
    {
        PlaySound(CurrentVehicleSpecs.explodedSound, source);
    }

    public void StopVehicleSounds()
    {
        if (!string.IsNullOrEmpty(CurrentVehicleSpecs.runningSound))
        {
            AudioController.Stop(CurrentVehicleSpecs.runningSound);
        }
    }

    private static void PlaySound(string audioID, Transform source)
    {
        if (string.IsNullOrEmpty(audioID)) return;
        if (source != null) AudioController.Play(audioID, source);
        else AudioController.Play(audioID);
    }

    public void PlayCollisionSound(Component source, string audioID)
    {
        AudioController.Play(audioID, source.transform);
    }

    #endregion
}
