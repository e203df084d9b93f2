/*
 * Models one bridge member that connects two BridgeJoints, and handles its setup, rendering,
 * physics and breaking. Init attaches the link to both joints, registers it with the shared
 * BridgeController, and builds its material, geometry and colours. During simulation,
 * PhysicsUpdate updates the smoothed break factors, pulls broken links down and pushes track
 * wheels away from the link, and Update breaks any link whose smoothed factor passes 1 or else
 * makes its geometry follow the joints. Force and length vector are cached per Time.fixedTime
 * value, so repeated queries in one fixed step reuse one result. Concrete links never simulate and
 * are drawn as separate lower, tunnel and upper part objects.
 */
using TordeRel;
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeLink")]
public class BridgeLink : BridgeConstructionElement
{
    /// <summary>
    /// Shared by every link and incremented in Awake, so instances get sequential ids starting at
    /// 1.
    /// </summary>
    private static int _GlobalLinkInstantiateCount = 0;

    public bool IsTrack { get; private set; }

    internal int _MyInstanceID; //Provides a number for DEBUG that can be retrieved without .GetInstanceID() of the GameObject because that is raising an Exception in debug while this state gets printed (TRAC 168)

    public bool IsInit
    {
        get { return _IsInit; }
    }

    public BridgeLinkType LinkType
    {
        get { return _linkType; }
    }

    /// <summary>
    /// Cached from _GetIsBatchable during Init, and decides whether colours go into mesh vertex
    /// colours or into per-renderer material properties.
    /// </summary>
    public override bool isBatchable
    {
        get
        {
            return _isBatchable;
        }

    }

    public bool RequiresPhysics
    {
        get
        {
            // Concrete links return early from Update, and Break does not enable a rigidbody for
            // them.
            return (LinkType != BridgeLinkType.Concrete);
        }
    }

    private bool _isBroken;


    /// <summary>
    /// Slot 0 is the from joint and slot 1 the to joint; GetForce negates the force for slot 0, and
    /// DetachJoints nulls both slots.
    /// </summary>
    protected BridgeJoint[] _joints = new BridgeJoint[2];
    private bool _IsInit = false;
    protected BridgeLinkType _linkType;
    /// <summary>
    /// Rest length, measured from the joints' current positions in Init or UpdateLength. Mass,
    /// force, cost and parabola sag all compare against it.
    /// </summary>
    protected float _length;

    public float Mass;

    /// <summary>
    /// Exponentially smoothed break factors; the first decides breaking and the second the stress
    /// colour, each with its own smoothing factor.
    /// </summary>
    private float _lastBreakFactor;
    private float _lastBreakFactorColor;

    internal GameObject _upperPart, _tunnelPart, _lowerPart;
    /// <summary>
    /// Shared materials captured in _InitConstructionElement, so _OnDeselect can put them back
    /// after highlighting.
    /// </summary>
    private Material _upperPartInitialMaterial, _lowerPartInitialMaterial, _tunnelPartInitialMaterial;

    public int MaterialTileCount = 1;
    public float MaterialTileWorldLength = 1;

    private Mesh _mesh;
    /// <summary>
    /// Last colour written to the mesh vertices; it is compared against each new colour to decide
    /// whether a rewrite is needed.
    /// </summary>
    private Color _currentVertexColor;
    private Color[] _vertexColors;
    /// <summary>
    /// Per-vertex values from the controller; Parabola links copy them into each vertex's blue
    /// channel.
    /// </summary>
    private float[] _meshLocalPos;

    /// <summary>
    /// X scale of the link's own transform after the last geometry update, which is twice the joint
    /// distance; it is passed to the parabola shader.
    /// </summary>
    private float _geometryScaleX;

    /// <summary>
    /// Last U texture scale; batchable non-parabola links encode it in the blue channel.
    /// </summary>
    private float _textureScaleU;
    /// <summary>
    /// End positions from the last geometry update; updates to the link's own transform are skipped
    /// while both ends stay within 0.01 of these.
    /// </summary>
    private Vector2 _lastGeometryUpdatePosFrom, _lastGeometryUpdatePosTo;
    private Vector2 _lastForce;

    /// <summary>
    /// These hold the Time.fixedTime of the last force or length-vector computation, so each is
    /// computed at most once per fixed step.
    /// </summary>
    private float _lastForceUpdateTime;
    private float _lastLengthVectorUpdateTime;

    /// <summary>
    /// A broken link is destroyed 2.5 seconds after this time when link collision is disabled.
    /// </summary>
    private float _brokenAtTime;

    public bool isInvalid;


    private bool _isBatchable;
    /// <summary>
    /// Whatever the renderer reports as its material after _SetMaterial. It replaces slot 0 when
    /// scaling U and is destroyed in _OnDestroy.
    /// </summary>
    private Material firstMaterial;

    public override float GetMass()
    {
        return Mass;
    }
    public Vector2 GetVelocity()
    {
        // Mean of the two joint velocities; for example (2,0) and (0,0) give (1,0).
        return (_joints[0].GetVelocity() + _joints[1].GetVelocity()) * 0.5f;
    }

    /// <summary>
    /// Returns true when there is no controller; otherwise true only when the controller allows
    /// batchable links and the link is not Concrete.
    /// </summary>
    private bool _GetIsBatchable()
    {
        if (!bridgeController)
        {
            return true;
        }

        if (bridgeController.batchableLinks)
        {
            if (LinkType != BridgeLinkType.Concrete)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The order matters here. Type and length must be set before Mass and batchability, IsTrack
    /// before _SetMaterial picks a material set, and the mesh arrays must exist before
    /// _UpdateShaderParameters writes vertex colours.
    /// </summary>
    public void Init(BridgeLinkType type, BridgeJoint jointFrom, BridgeJoint jointTo, BuildTrackMode trackMode, bool isBuildingUI)
    {
        IsBuildingUIElement = isBuildingUI;

        _linkType = type;
        _length = (jointFrom.GetCurrentPos() - jointTo.GetCurrentPos()).magnitude;
        // Mass is per-length mass times rest length; for example 2 per unit over length 3 gives 6.
        Mass = bridgeController.GetMass(type) * _length;

        _isBatchable = _GetIsBatchable();


        if (jointFrom == null || jointTo == null)
        {
            Debug.LogError("Null pointer joints");
        }
        _joints[0] = jointFrom;
        _joints[1] = jointTo;

        jointFrom.AttachLink(this, 0);
        jointTo.AttachLink(this, 1);
        bridgeController.RegisterLink(this);

        IsTrack = (trackMode == BuildTrackMode.Track);

        _IsInit = true;

        // A value of -1 means the check in _ComputeBreakFactor has not run yet.
        isExploitLink = -1;


        _SetMaterial();

        _ComputeLengthVector();

        _UpdateGeometryTransform();

        if (_linkType == BridgeLinkType.Concrete)
        {
            _CreateConcreteParts();
        }

        if (isBatchable)
        {
            _mesh = GetComponent<MeshFilter>().mesh;

            // The controller returns colour and local-position arrays for this mesh's vertices;
            // the colour loop below indexes them by vertex count.
            var vertexData = bridgeController.GetLinkVertexData(LinkType, IsTrack, _mesh.vertices);

            _vertexColors = vertexData.color;
            _meshLocalPos = vertexData.localPos;

            ResetVertexColor();
        }

        if (isBuildingUI)
        {
            // Preview links are flagged invalid when the level refuses the current build;
            // _UpdateShaderParameters then tints them red unless the stress colour applies.
            isInvalid = !LevelController.Instance.CanBuildCurrentBuildingUI();

        }
        else
        {
            isInvalid = false;
        }

        _UpdateShaderParameters();

        // Links start on the No_collision layer; Break turns collision on.
        EnableCollision(false);
    }

    public void ResetVertexColor()
    {
        // The value 999 lies far outside any computed alpha, so the next shader update always
        // differs by more than 0.05 and rewrites the vertex colours.
        _currentVertexColor = new Color(999, 999, 999, 999);
    }

    public void UpdateLength()
    {
        var jointFrom = _joints[0];
        var jointTo = _joints[1];

        if (jointFrom != null && jointTo != null)
        {
            _length = (jointFrom.GetCurrentPos() - jointTo.GetCurrentPos()).magnitude;
        }
    }

    public void OnSimulationEnabled()
    {
        // Clearing the flag makes the next break-factor computation re-check both joints for this
        // run.
        isExploitLink = -1;
        ResetVertexColor();
    }

    public void OnSimulationDisabled()
    {
        ResetVertexColor();
    }

    private void _SetMaterial()
    {
        // Concrete links keep their prefab material, because their visible geometry is in the part
        // objects.
        if (LinkType == BridgeLinkType.Concrete)
        {
            return;
        }

        BridgeLinkMaterialSet set = bridgeController.GetMaterialSet(LinkType, IsTrack);
        if (isBatchable)
        {
            firstMaterial = set.VertexColor;
        }
        else
        {
            firstMaterial = set.MaterialColor;
        }

        var renderer = GetComponent<Renderer>();
        renderer.material = firstMaterial;

        firstMaterial = renderer.material;
    }

    public void EnableCollision(bool on)
    {
        // Uses the "Link" layer for precise collision and "Link_fast" for the other enabled
        // precision; "No_collision" is used when collision is off or disabled in the controller.
        if (on && (bridgeController.linkCollisionPrecision != BridgeController.CollisionPrecision.disabled))
        {
            if (bridgeController.linkCollisionPrecision == BridgeController.CollisionPrecision.precise)
            {
                gameObject.layer = LayerMask.NameToLayer("Link");
            }
            else
            {
                gameObject.layer = LayerMask.NameToLayer("Link_fast");
            }
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("No_collision");
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _GlobalLinkInstantiateCount++;
        _MyInstanceID = _GlobalLinkInstantiateCount;

        // The controller is fetched here because Init, isValid and the material and cost lookups
        // all depend on it.
        bridgeController = SingletonInitializationBehaviour<BridgeController>.instance;
        _geometryScaleX = 1;
    }

    public bool isValid
    {
        get
        {
            return bridgeController != null;
        }
    }

    protected void _SetHighlightedMaterialForConcretePart(GameObject go)
    {
        // The part's current tiling is kept so the highlight material shows the same texture
        // repetition.
        Vector2 textureScale = go.GetComponent<Renderer>().sharedMaterial.mainTextureScale;

        go.GetComponent<Renderer>().material = Material_Highlighted;
        go.GetComponent<Renderer>().material.mainTextureScale = textureScale;
    }

    /// <summary>
    /// Concrete links highlight each part object that exists; other types use the base selection.
    /// </summary>
    internal override void _OnSelect()
    {
        if (_linkType == BridgeLinkType.Concrete)
        {
            if (_upperPart)
            {
                _SetHighlightedMaterialForConcretePart(_upperPart);
            }

            if (_lowerPart)
            {
                _SetHighlightedMaterialForConcretePart(_lowerPart);
            }

            if (_tunnelPart)
            {
                _SetHighlightedMaterialForConcretePart(_tunnelPart);
            }

            return;
        }
        base._OnSelect();
    }

    internal override void _OnDeselect()
    {
        if (_linkType == BridgeLinkType.Concrete)
        {
            // The highlighted copies that _OnSelect made are destroyed.
            if (_upperPart)
            {
                Object.Destroy(_upperPart.GetComponent<Renderer>().material);
                // This restores the shared material captured by _InitConstructionElement.
                _upperPart.GetComponent<Renderer>().material = _upperPartInitialMaterial;
            }

            if (_lowerPart)
            {
                Object.Destroy(_lowerPart.GetComponent<Renderer>().material);
                _lowerPart.GetComponent<Renderer>().material = _lowerPartInitialMaterial;
            }

            if (_tunnelPart)
            {
                Object.Destroy(_tunnelPart.GetComponent<Renderer>().material);
                _tunnelPart.GetComponent<Renderer>().material = _tunnelPartInitialMaterial;
            }
        }
        else
        {
            base._OnDeselect();
        }
    }

    /// <summary>
    /// Concrete links record their parts' shared materials and finish directly, without the base
    /// initialisation.
    /// </summary>
    protected override void _InitConstructionElement()
    {
        if (_linkType == BridgeLinkType.Concrete)
        {
            if (_upperPart)
            {
                _upperPartInitialMaterial = _upperPart.GetComponent<Renderer>().sharedMaterial;
            }

            if (_lowerPart)
            {
                _lowerPartInitialMaterial = _lowerPart.GetComponent<Renderer>().sharedMaterial;
            }

            if (_tunnelPart)
            {
                _tunnelPartInitialMaterial = _tunnelPart.GetComponent<Renderer>().sharedMaterial;
            }

            _InitConstructionElementFinished();
        }
        else
        {
            base._InitConstructionElement();
        }
    }

    /// <summary>
    /// Splits a concrete link at heights 0 and 3 of the original positions. For example, from y=-2
    /// to y=5 it builds a lower part from (x,-2) to (x,0), a tunnel from (x,0) to (x,3), and an
    /// upper part from (x,3) to posTo. From y=1 to y=2 it builds only an upper part.
    /// </summary>
    private void _CreateConcreteParts()
    {
        Vector2 posFrom = GetJoint(0).GetOriginalPos();
        Vector2 posTo = GetJoint(1).GetOriginalPos();

        // The 0.01 tolerances keep a joint lying exactly at ground level from producing a
        // zero-length part.
        if (posFrom.y < -0.01f)
        {
            _lowerPart = Instantiate(bridgeController.BridgeLinkPrefab_Concrete_Lower, BridgeController.CoordWorld(posFrom), Quaternion.identity) as GameObject;
            _SetConcreteCollider(_lowerPart);
        }

        if (posTo.y > 0.01f)
        {
            if (_lowerPart)
            {
                // The lower part runs vertically at posFrom.x up to ground level, because the
                // remaining pieces continue from there.
                _UpdateGeometryTransform(_lowerPart.transform, posFrom, new Vector2(posFrom.x, 0), true);
                _lowerPart.transform.parent = _transform;
            }
            Vector2 posNew = new Vector2(posFrom.x, Mathf.Max(posFrom.y, 0));
            // A tunnel is built only when the link starts at or below ground and reaches at least
            // height 3; the next part then starts 3 higher.
            if (posFrom.y <= (0 + 0.01f) && posTo.y >= (3 - 0.01f))
            {
                _tunnelPart = Instantiate(bridgeController.BridgeLinkPrefab_Concrete_Tunnel, BridgeController.CoordWorld(posNew), Quaternion.identity) as GameObject;
                _SetConcreteCollider(_tunnelPart);
                _UpdateGeometryTransform(_tunnelPart.transform, posNew, new Vector2(posFrom.x, 3), true);
                _tunnelPart.transform.parent = _transform;

                posNew.y += 3;
            }

            // The upper part is built only if at least 0.01 of height remains above the point
            // where the previous piece ended.
            if (posTo.y > (0.01f + posNew.y))
            {
                _upperPart = Instantiate(bridgeController.BridgeLinkPrefab_Concrete_Upper, BridgeController.CoordWorld(posNew), Quaternion.identity) as GameObject;
                _SetConcreteCollider(_upperPart);
                _UpdateGeometryTransform(_upperPart.transform, posNew, posTo, true);
                _upperPart.transform.parent = _transform;
            }
        }
        else
        {

            // When the link stays at or below ground, the lower part, if one was created, spans
            // the whole link.
            if (_lowerPart)
            {
                _UpdateGeometryTransform(_lowerPart.transform, posFrom, posTo, true);
                _lowerPart.transform.parent = _transform;

            }

        }
    }

    private void _SetConcreteCollider(GameObject go)
    {
        // Preview elements get their part colliders disabled so they do not collide with anything.
        if (IsBuildingUIElement)
        {
            Collider col = go.GetComponent<Collider>();
            if (col)
            {
                col.enabled = false;
            }
        }
    }

    /// <summary>
    /// Original positions are saved, so the data does not depend on simulation deformation.
    /// </summary>
    public BridgeLinkSaveData GetSaveData()
    {
        return new BridgeLinkSaveData
        {
            linkType = _linkType,
            posFrom = GetJoint(0).GetOriginalPos(),
            posTo = GetJoint(1).GetOriginalPos(),
            isTrack = (IsTrack ? BuildTrackMode.Track : BuildTrackMode.NoTrack)
        };
    }

    public bool DoesOverlap(Vector2 posFrom, Vector2 posTo)
    {
        Vector2 link_posFrom = GetJoint(0).GetOriginalPos();
        Vector2 link_posTo = GetJoint(1).GetOriginalPos();

        // Both argument orders are tested because _DoesOverlap only checks the first segment's
        // endpoints against the second segment.
        return _DoesOverlap(link_posFrom, link_posTo, posFrom, posTo) || _DoesOverlap(posFrom, posTo, link_posFrom, link_posTo);
    }

    /// <summary>
    /// Segments whose ends match each other both ways count as the same link. Otherwise, nearly
    /// parallel segments overlap when an unshared endpoint of the first lies alongside the second
    /// and closer than MinOverlappingLinkJointDistance.
    /// </summary>
    private static bool _DoesOverlap(Vector2 linkPosFrom, Vector2 linkPosTo, Vector2 posFrom, Vector2 posTo)
    {
        bool matchesEnd1 = posFrom == linkPosFrom || posTo == linkPosFrom;
        bool matchesEnd2 = posFrom == linkPosTo || posTo == linkPosTo;
        if (matchesEnd1 && matchesEnd2)
        {
            //Its the same link
            return true;
        }

        Vector2 v1 = linkPosTo - linkPosFrom;
        Vector2 v2 = posTo - posFrom;

        float angleDiff = Vector2.Angle(v1, v2);
        // This folds the angle into 0 to 90 degrees so opposite directions count as parallel; for
        // example 170 becomes 10.
        angleDiff = Mathf.Min(angleDiff, 180 - angleDiff);

        if (angleDiff < SingletonInitializationBehaviour<BridgeController>.instance.MinOverlappingLinkAngle)
        {
            if (!matchesEnd1 && _IsPositionNearLink(linkPosFrom, posFrom, posTo))
            {
                return true;
            }
            if (!matchesEnd2 && _IsPositionNearLink(linkPosTo, posFrom, posTo))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Columns hold the segment vector and its perpendicular of the same length, with origin at
    /// posFrom. The inverse maps pos to a fraction along the segment and a perpendicular offset in
    /// segment lengths. For example, with (0,0) to (4,0) and pos (2,0.5), local x is 0.5 and local
    /// y is -0.125, giving a distance of 0.125*4=0.5.
    /// </summary>
    private static bool _IsPositionNearLink(Vector2 pos, Vector2 posFrom, Vector2 posTo)
    {
        Matrix4x4 W;

        W = new Matrix4x4();

        W = Matrix4x4.identity;

        Vector2 vxy = posTo - posFrom;

        W.SetColumn(0, vxy);
        W.SetColumn(1, new Vector2(vxy.y, -vxy.x));
        W.SetColumn(3, posFrom);
        W[3, 3] = 1;

        Matrix4x4 Wi = W.inverse;

        Vector2 localV = Wi.MultiplyPoint3x4(pos);

        if (localV.x < 0 || localV.x > 1)
        {
            return false;
        }

        return Mathf.Abs(localV.y) * vxy.magnitude < SingletonInitializationBehaviour<BridgeController>.instance.MinOverlappingLinkJointDistance;
    }

    private void Start()
    {
        _InitConstructionElement();
    }

    /// <summary>
    /// Runs per frame. Velocity is limited for broken links, and intact initialised links either
    /// break or follow their joints. Shader parameters are refreshed every frame.
    /// </summary>
    private void Update()
    {
        if (!RequiresPhysics)
        {
            return;
        }

        if (IsBroken())
        {
            BridgeController.LimitVelocity(_rigidbody);
        }

        if (IsInit && _joints[0] != null && _joints[1] != null)
        {
            // This uses the smoothed factor from PhysicsUpdate, so a single-step force spike may
            // not break the link.
            if (GetBreakFactor() > 1)
            {
                Break();
            }
            else
            {
                _UpdateGeometryTransform();
            }
        }

        _UpdateShaderParameters();
    }

    /// <summary>
    /// Builds a world-space frame: x is the unit link direction, y is lv cross +z (for direction
    /// (1,0) this gives (0,-1)), and the origin is joint 0. It matches the convention of
    /// _GetLocalUnitMatrix.
    /// </summary>
    private Matrix4x4 _GetLocalWorldUnitMatrix()
    {
        Matrix4x4 W;

        W = new Matrix4x4();

        W = Matrix4x4.identity;

        var lv = BridgeController.CoordWorld(GetLengthVector());
        lv.Normalize();

        W.SetColumn(0, lv);
        W.SetColumn(1, Vector3.Cross(lv, new Vector3(0f, 0f, 1f)));
        W.SetColumn(2, new Vector3(0, 0, 1));
        W.SetColumn(3, BridgeController.CoordWorld(GetJoint(0).GetCurrentPos()));
        W[3, 3] = 1;

        return W;
    }

    private Matrix4x4 _GetLocalUnitMatrix()
    {
        Matrix4x4 W;

        W = new Matrix4x4();

        W = Matrix4x4.identity;

        var lv = GetLengthVector();
        lv.Normalize();

        W.SetColumn(0, lv);
        W.SetColumn(1, new Vector2(lv.y, -lv.x));
        W.SetColumn(3, GetJoint(0).GetCurrentPos());
        W[3, 3] = 1;

        return W;
    }

    /// <summary>
    /// Returns distance along the link from joint 0 and signed perpendicular distance, both in
    /// world units because the axes are normalised.
    /// </summary>
    private Vector2 TransformToLocalCoords(Vector2 v)
    {
        Matrix4x4 Wi = _GetLocalUnitMatrix().inverse;
        return Wi.MultiplyPoint3x4(v);
    }

    /// <summary>
    /// Break factors are smoothed first so Update sees the current value. Broken links get gravity,
    /// and intact track links push the wheels above them and pass the reaction to the joints.
    /// </summary>
    public void PhysicsUpdate()
    {
        _UpdateLastBreakFactor();

        if (IsBroken())
        {
            Vector2 gravityLinkForce = bridgeController.GetGravityAcceleration() * Mass;
            _rigidbody.AddForce(BridgeController.CoordWorld(gravityLinkForce));

            if ((Time.fixedTime - _brokenAtTime > 2.5f) && (bridgeController.linkCollisionPrecision == BridgeController.CollisionPrecision.disabled))
            {
                // The early return stops a destroyed link from doing any more work in this call.
                Poolable.Destroy(gameObject);
                return;
            }
        }

        if (IsTrack && !IsBroken())
        {
            var W = _GetLocalWorldUnitMatrix();
            var Wi = W.inverse;
            // Wheels are looked up by tag on every call, so vehicles spawned later are found
            // without registration.
            var wheels = GameObject.FindGameObjectsWithTag("VehicleWheel");
            float linkLength = GetLength();

            var localUp = (Vector2)W.GetColumn(1);

            var velocity = GetVelocity();


            foreach (var wheel in wheels)
            {
                VehicleWheel vehicleWheel = wheel.GetComponent<VehicleWheel>();
                if (vehicleWheel == null)
                {
                    continue;
                }
                Vector3 localPos = Wi.MultiplyPoint3x4(wheel.transform.position);

                // Halving the local position seems to undo the doubled x scale used for link
                // geometry, so x is compared in link length units.
                localPos /= 2;

                // Only wheels whose projection falls between the two joints interact with this
                // link.
                if (localPos.x >= 0 && localPos.x <= linkLength)
                {
                    // The force depends on the wheel's distance from the link; only positive
                    // values act.
                    float force = vehicleWheel.GetForce(Mathf.Abs(localPos.y));
                    if (force > 0)
                    {
                        // This is the wheel's velocity relative to the link along the link normal;
                        // the friction opposes it, scaled by wheelSuspensionFriction.
                        var heightVelocity = Vector2.Dot((Vector2)wheel.GetComponent<Rigidbody>().velocity - velocity, localUp);
                        var suspensionFriction = (Vector3)(localUp * heightVelocity);
                        suspensionFriction *= -bridgeController.wheelSuspensionFriction;

                        vehicleWheel.HasGroundContact = true;

                        // The sign of local y pushes the wheel away from the link on whichever
                        // side it sits.
                        force *= Mathf.Sign(localPos.y);

                        Vector3 wheelForce = (Vector3)(W.GetColumn(1) * force * 2);
                        var totalForceOnWheel = (wheelForce + suspensionFriction);

                        float localMassInWheel = vehicleWheel.GetWheelMassPortion();

                        // Only the wheel's mass portion of the force is applied to the wheel body.
                        var totalForceTransferredToCarbody = totalForceOnWheel * localMassInWheel;

                        vehicleWheel.GetComponent<Rigidbody>().AddForce(totalForceTransferredToCarbody);


                        //Add force at vertices
                        float positionAlongLink = localPos.x / linkLength;

                        var wheelCarbodyMass = wheelForce * -vehicleWheel.GetVehicleGameMassPerWheel();
                        var wheelMassLeft = wheelCarbodyMass * positionAlongLink;
                        var wheelMassRight = wheelCarbodyMass * (1 - positionAlongLink);

                        GetJoint(0).AddForce_world(wheelMassRight);
                        GetJoint(1).AddForce_world(wheelMassLeft);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Uses current joint positions and scales only non-concrete links, because concrete parts are
    /// scaled individually. It records the resulting x scale for the parabola shader.
    /// </summary>
    protected void _UpdateGeometryTransform()
    {
        Vector2 posFrom = GetJoint(0).GetCurrentPos();
        Vector2 posTo = GetJoint(1).GetCurrentPos();

        _UpdateGeometryTransform(_transform, posFrom, posTo, (LinkType != BridgeLinkType.Concrete));

        _geometryScaleX = _transform.localScale.x;
    }

    /// <summary>
    /// The U scale is stored before the batchable return, because batchable links pass it through
    /// vertex colour instead of material tiling.
    /// </summary>
    protected void _ScaleRenderObjUCoord(Renderer renderObj, float scaleU)
    {
        _textureScaleU = scaleU;

        if (isBatchable)
        {
            return;
        }

        var mats = renderObj.materials;
        for (int i = 0; i < mats.Length; i++)
        {
            var mat = mats[i];
            if (i == 0 && firstMaterial)
            {
                _ScaleMaterialUCoord(firstMaterial, scaleU);

            }
            else
            {
                _ScaleMaterialUCoord(mat, scaleU);
            }

        }

    }

    protected void _ScaleMaterialUCoord(Material material, float scaleU)
    {
        Vector2 textureScale = material.mainTextureScale;
        textureScale.x = scaleU;
        material.mainTextureScale = textureScale;
    }

    /// <summary>
    /// The 0.01 skip applies only to the link's own transform, so concrete parts always update,
    /// although their end positions are recorded too. Lengths over 2 are rounded so tiling moves in
    /// whole steps; for example, 3.4 becomes 3, and with one tile of length 1 that gives U scale 3.
    /// The x scale uses the unrounded distance.
    /// </summary>
    protected void _UpdateGeometryTransform(Transform geometryObj, Vector2 from, Vector2 to, bool setScale)
    {
        float epsilon = 0.01f;
        if (geometryObj == _transform)
        {
            if (Vector2.Distance(from, _lastGeometryUpdatePosFrom) < epsilon &&
                Vector2.Distance(to, _lastGeometryUpdatePosTo) < epsilon)
            {
                return;
            }
        }

        _lastGeometryUpdatePosFrom = from;
        _lastGeometryUpdatePosTo = to;

        Vector2 delta = to - from;

        float length = delta.magnitude;

        if (length > 2)
        {
            length = Mathf.Round(length);
        }

        float f = length / (MaterialTileWorldLength * (float)MaterialTileCount);

        _ScaleRenderObjUCoord(geometryObj.gameObject.GetComponent<Renderer>(), f);

        Vector3 newLocalPos = BridgeController.CoordWorld(from);
        // The object's existing z is kept, so only its 2D placement changes.
        newLocalPos.z = geometryObj.localPosition.z;

        geometryObj.localPosition = newLocalPos;
        if (setScale)
        {
            geometryObj.localScale = new Vector3(delta.magnitude * 2, geometryObj.localScale.y, geometryObj.localScale.z);
        }

        float angle = Mathf.Atan2(delta.y, delta.x);

        geometryObj.localRotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg * -angle);
    }


    public bool IsBroken()
    {
        return _isBroken;
    }

    /// <summary>
    /// Picks the stress colour when stress display is on and the link is intact, red for invalid
    /// previews, and transparent otherwise. Batchable links pack extra values into green and blue
    /// and rewrite the mesh only on enough change; other links set material properties.
    /// </summary>
    private void _UpdateShaderParameters()
    {
        Color c;
        if (bridgeController && bridgeController.GetShowStress() && !IsBroken())
        {
            c = _GetStressColor();
            if (c.a == 0)
            {
                // Alpha is raised to one 8-bit step so a displayed stress colour never has zero
                // alpha.
                c.a = 1.0f / 255.0f;
            }
        }
        else if (isInvalid)
        {
            c = new Color(.8f, 0, 0, 1);
        }
        else
        {
            c = new Color(0, 0, 0, 0);
        }
        if (isBatchable)
        {
            if (LinkType == BridgeLinkType.Parabola)
            {
                // Green carries twice the sag over 10 and blue the x scale over 50; for example a
                // sag of 0.5 gives green 0.1. Per-vertex blue is then replaced by the local
                // positions.
                c.g = (_ComputeParabolaStrength() * 2) / 10.0f;
                c.b = _geometryScaleX / 50;
            }
            else
            {
                // For example, a U scale of 3 gives blue 0.3.
                c.b = _textureScaleU / 10.0f;
            }

            bool dirty = false;
            // A rewrite happens when alpha changes by more than 0.05 or, for Parabola links, green
            // changes by at least 1/256; a change only in blue does not trigger one.
            if (Mathf.Abs(_currentVertexColor.a - c.a) > 0.05)
            {
                dirty = true;
            }
            else if (LinkType == BridgeLinkType.Parabola)
            {
                if (Mathf.Abs(_currentVertexColor.g - c.g) >= (1.0f / 256.0f))
                {
                    dirty = true;
                }
            }

            if (dirty)
            {
                _currentVertexColor = c;

                for (int i = 0; i < _mesh.vertices.Length; i++)
                {
                    _vertexColors[i] = c;
                    if (LinkType == BridgeLinkType.Parabola)
                    {
                        _vertexColors[i].b = _meshLocalPos[i];
                    }
                }

                _mesh.colors = _vertexColors;
            }

        }

        if (isBatchable)
        {
            return;
        }
        var mat = gameObject.GetComponent<Renderer>().material;
        if (mat)
        {
            mat.SetColor("_LerpColor", c);
            mat.SetFloat("_LerpFactor", c.a);

            if (LinkType == BridgeLinkType.Parabola)
            {
                mat.SetFloat("_ScaleX", _geometryScaleX);
                mat.SetFloat("_ParabolaRadius", _ComputeParabolaStrength() * 2);
            }
        }
        else
        {
            Debug.LogError("Link Prefab has no material");
        }
    }

    /// <summary>
    /// Returns half of how much shorter the link is than its rest length, and only while simulating
    /// and intact. For example, rest 4 and measured 3 give 0.5; a stretched link gives 0.
    /// </summary>
    private float _ComputeParabolaStrength()
    {
        if (IsBroken() || Ingame.instance.currentState != Ingame.State.Simulate)
        {
            return 0;
        }
        else
        {
            float measuredLength = GetLength();
            float deltaLength = _length - measuredLength;
            if (deltaLength > 0)
            {
                return deltaLength * 0.5f;
            }
            else
            {
                return 0;
            }
        }
    }

    public void Destroy()
    {
        // The link is handed to Poolable first; _OnDestroy then unregisters it and releases its
        // material.
        Poolable.Destroy(gameObject);
        _OnDestroy();
    }

    public bool IsValid()
    {
        return (bridgeController != null) && _IsInit;
    }

    protected void _OnDestroy()
    {
        if (bridgeController != null)
        {
            bridgeController.UnregisterLink(this);
        }
        // Clearing the controller makes isValid and IsValid false and prevents a second unregister
        // when OnDestroy also calls this method.
        bridgeController = null;

        if (firstMaterial)
        {
            Object.Destroy(firstMaterial);
        }
    }


    private void OnDestroy()
    {
        _OnDestroy();
    }

    /// <summary>
    /// Sound plays first, then non-concrete links get a rigidbody whose velocity is the joint
    /// average, read before DetachJoints nulls the joints. The random impulse torque stays within
    /// ±0.2 on x and y and within ±2L² on z; for example L=2 gives ±8.
    /// </summary>
    public void Break()
    {
        AudioController.Play("LinkBreak", _transform);
        if (RequiresPhysics)
        {
            EnableRigidbody(true, false);
        }
        _rigidbody.velocity = BridgeController.CoordWorld((GetJoint(0).GetVelocity() + GetJoint(1).GetVelocity()) * 0.5f);
        DetachJoints();
        EnableCollision(true);

        float L = _length;
        float angularVelocity = .2f;
        float randMul = 2 * L * L;
        _rigidbody.AddTorque(new Vector3(Random.Range(-angularVelocity, angularVelocity), Random.Range(-angularVelocity, angularVelocity), Random.Range(-randMul, randMul)), ForceMode.Impulse);

        _isBroken = true;
        _brokenAtTime = Time.fixedTime;
        bridgeController._NotifyBridgeLinkBroken();
    }

    /// <summary>
    /// Each joint is told to drop this link and the slot is nulled, so GetJoint returns null
    /// afterwards and _ComputeBreakFactor returns 0.
    /// </summary>
    public void DetachJoints()
    {
        for (int i = 0; i < 2; i++)
        {
            var joint = _joints[i];
            if (joint)
            {
                joint.DetachLink(this);
            }
            _joints[i] = null;
        }
    }

    public BridgeJoint GetJoint(int index)
    {
        return _joints[index];
    }

    public Vector2 GetJointPosition(int index)
    {
        return _joints[index].GetCurrentPos();
    }

    /// <summary>
    /// Vector from joint 0 to joint 1 at its last computation.
    /// </summary>
    public Vector2 _currentLengthVector;
    public Vector2 GetLengthVector()
    {
        // Recomputed at most once per fixedTime value.
        if (_lastLengthVectorUpdateTime != Time.fixedTime)
        {
            _ComputeLengthVector();
        }
        return _currentLengthVector;
    }
    private void _ComputeLengthVector()
    {
        _currentLengthVector = GetJointPosition(1) - GetJointPosition(0);
        _lastLengthVectorUpdateTime = Time.fixedTime;
    }

    /// <summary>
    /// Broken links return the rest length because their joints are detached. Intact links return
    /// the cached vector's magnitude without recomputing it.
    /// </summary>
    public float GetLength()
    {
        if (IsBroken())
        {
            return _length;
        }
        return _currentLengthVector.magnitude;
    }

    /// <summary>
    /// The force is cached per fixed step. Joint 1 receives it as computed, along joint 0 toward
    /// joint 1, and joint 0 receives it negated. An unknown joint logs an error and gets zero.
    /// </summary>
    public Vector2 GetForce(BridgeJoint joint)
    {
        if (_lastForceUpdateTime < Time.fixedTime)
        {
            _lastForce = _ComputeForce();
            _lastForceUpdateTime = Time.fixedTime;
        }

        int jointIndex = _GetJointIndex(joint);

        if (jointIndex < 0)
        {
            Debug.LogError("invalid joint in GetForce");
            return new Vector2(0, 0);
        }

        if (jointIndex == 0)
        {
            return -_lastForce;
        }
        else
        {
            return _lastForce;
        }
    }

    /// <summary>
    /// Zero length logs one error per process, except for Parabola links, and yields no force.
    /// </summary>
    private Vector2 _ComputeForce()
    {
        if (IsBroken())
        {
            return new Vector2(0, 0);
        }

        Vector2 v = GetLengthVector();
        float length = v.magnitude;
        if (length == 0.0f)
        {
            if (_linkType != BridgeLinkType.Parabola && !wasLinkWithLengthZeroErrorReported)
            {
                Debug.LogError("Link with length 0");
                wasLinkWithLengthZeroErrorReported = true;
            }
            return Vector2.zero;
        }
        float linkForce = bridgeController.ComputeLinkForce(_linkType, _length, length);
        // This is the unit direction times the magnitude the controller derives from the type,
        // rest length and current length.
        return (v / length) * linkForce;
    }

    private int _GetJointIndex(BridgeJoint joint)
    {
        if (joint == _joints[0])
        {
            return 0;
        }
        if (joint == _joints[1])
        {
            return 1;
        }
        return -1;
    }

    public float GetBreakFactor()
    {
        return _lastBreakFactor;
    }

    /// <summary>
    /// Ratio of the force at joint 0 to the type's break force; values above 1 make Update break
    /// the link. The first call after a reset only sets the isExploitLink flag, and the 0.7
    /// multiplier applies from the next call. For example, a force of 80 against a break force of
    /// 100 gives 0.8, or about 1.14 with the multiplier.
    /// </summary>
    private float _ComputeBreakFactor()
    {
        var joint = GetJoint(0);
        if (joint == null)
        {
            return 0;
        }
        float loadMultiplier = 1;
        if (isExploitLink == -1)
        {
            //test for exploit link
            isExploitLink = 0;
            var joint2 = GetJoint(1);
            if (joint2 != null && joint.isFreeHangingTrackJoint() && joint2.isFreeHangingTrackJoint())
            {
                isExploitLink = 1;
            }
        }
        else if (isExploitLink == 1)
        {
            loadMultiplier = 0.7f;
        }

        return GetForce(joint).magnitude / (bridgeController.GetBreakForce(_linkType) * loadMultiplier);
    }

    /// <summary>
    /// Colour interpolation is capped at factor 1, while the alpha curve gets the uncapped factor
    /// and its result is clamped to 0..1.
    /// </summary>
    private Color _ComputeStressColor(float breakFactor)
    {
        float cappedBreakFactor = Mathf.Min(breakFactor, 1.0f);

        Color cmin = bridgeController.StressColorMin;
        Color cmax = bridgeController.StressColorMax;

        Color cout = Color.Lerp(cmin, cmax, cappedBreakFactor);
        cout.a = Mathf.Clamp01(bridgeController.stressColorAlpha.Evaluate(breakFactor));

        return cout;
    }

    /// <summary>
    /// New value = (old*m + sample)/(1+m). For example, m=3, old 0 and sample 1 give 0.25, then
    /// 0.4375. Both values reset to 0 whenever the simulation is not running.
    /// </summary>
    private void _UpdateLastBreakFactor()
    {
        if (bridgeController.isSimulationRunning)
        {
            float breakFactor = _ComputeBreakFactor();

            float m = SingletonInitializationBehaviour<BridgeController>.instance.LinkForceSmoothFactor;
            float mC = SingletonInitializationBehaviour<BridgeController>.instance.LinkForceSmoothFactorColor;

            _lastBreakFactor = ((_lastBreakFactor * m) + breakFactor) / (1.0f + m);
            _lastBreakFactorColor = ((_lastBreakFactorColor * mC) + breakFactor) / (1.0f + mC);
        }
        else
        {
            _lastBreakFactor = 0.0f;
            _lastBreakFactorColor = 0.0f;
        }
    }

    private Color _GetStressColor()
    {
        return _ComputeStressColor(_lastBreakFactorColor);
    }

    /// <summary>
    /// Cost is the type's cost times (rest length + 1), rounded to an integer and then down to a
    /// multiple of 50. For example, 100 per unit at length 3.2 gives 420, which becomes 400.
    /// Unlisted types cost 0.
    /// </summary>
    internal int GetCosts()
    {
        float localCosts = 0;
        switch (LinkType)
        {
            case BridgeLinkType.Wood:
                localCosts = bridgeController.Wood_Costs;
                break;

            case BridgeLinkType.Steel:
                localCosts = bridgeController.Steel_Costs;
                break;

            case BridgeLinkType.Parabola:
                localCosts = bridgeController.Cable_Costs;
                break;

            case BridgeLinkType.Concrete:
                localCosts = bridgeController.Concrete_Costs;
                break;
        }
        return Round(Mathf.RoundToInt(localCosts * (_length + 1.0f)), 50);
    }

    /// <summary>
    /// Integer division truncates, so a positive n rounds down.
    /// </summary>
    private int Round(int n, int roundTo)
    {
        return (n / roundTo) * roundTo;
    }

    /// <summary>
    /// A position is blocked when it lies within the link's span, widened by 0.01 at each end, and
    /// within radius+0.01 of its line. This uses the cached length vector for both frame and
    /// length.
    /// </summary>
    public bool IsPositionBlocked(Vector2 pos, float radius)
    {
        Vector2 localPos = TransformToLocalCoords(pos);

        float epsilon = 0.01f;
        if (localPos.x >= -epsilon && localPos.x < GetLength() + epsilon && Mathf.Abs(localPos.y) <= radius + epsilon)
        {
            return true;
        }

        return false;
    }


    private void OnCollisionEnter()
    {
        SingletonInitializationBehaviour<BridgeController>.instance.PlayCollisionSound(this, "LinkCollision");
    }

    /// <summary>
    /// Current positions are matched in either direction, so a reversed link still counts as the
    /// same one.
    /// </summary>
    internal bool Approximates(BridgeLinkSaveData linkSaveData)
    {
        Vector2 posFrom = GetJoint(0).GetCurrentPos();
        Vector2 posTo = GetJoint(1).GetCurrentPos();

        Vector2 linkSaveDataPosFrom = linkSaveData.posFrom;
        Vector2 linkSaveDataPosTo = linkSaveData.posTo;

        return (BridgeController.AreJointPositionsTheSame(posFrom, linkSaveDataPosFrom) &&
                BridgeController.AreJointPositionsTheSame(posTo, linkSaveDataPosTo)) ||
               (BridgeController.AreJointPositionsTheSame(posFrom, linkSaveDataPosTo) &&
               BridgeController.AreJointPositionsTheSame(posTo, linkSaveDataPosFrom));
    }

    /// <summary>
    /// Flag states: -1 not yet checked, 0 checked and negative, 1 both joints free-hanging track
    /// joints.
    /// </summary>
    private int isExploitLink = -1;

    /// <summary>
    /// The flag is static, so the zero-length error is logged once across all links.
    /// </summary>
    private static bool wasLinkWithLengthZeroErrorReported = false;
}
