/*
 * Turns mouse or gamepad input into bridge construction. It moves the on-screen cursor each frame
 * and hover-selects elements under it. It also runs a two-state build cycle, ReadyToBuild and
 * Building, that previews and then commits a link through BridgeController. The expected order is
 * PrepareStartBuildingElement to vet the start point, then StartBuildingElement, then repeated
 * UpdateElementEndPoint calls while dragging, then EndBuildingElement to commit. Every state
 * change goes through the currentState setter: leaving Building destroys the preview UI, and
 * entering Building deselects everything and seeds the start joint. Selection and removal radii
 * depend on touch versus mouse input and are recomputed, with any drag cancelled, whenever the
 * pointer type changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BridgeBuilderModel;
using BridgeBuilderProtocolBuffersModel;
using TordeRel;
using TordeRel.Math;
using TordeRel.CheatGui;


[AddComponentMenu("TordeRel/Bridge/GameInputController")]
public class GameInputController : SingletonInitializationBehaviour<GameInputController>
{
		/// <summary>
		/// Plane-space start point of the next link; _OnEnterState copies it into
		/// BuildingJointPos0, so it must be set before the state becomes Building.
		/// </summary>
		[NonSerialized]
		[CheatGuiDisplayable(false, true, true)]
		public Vector2 StartBuildPosition_PS;
        /// <summary>
        /// Endpoints of the link being dragged, in plane coordinates: Pos0 stays fixed for the drag
        /// and Pos1 follows the snapped cursor; while both are equal only the start joint is
        /// previewed.
        /// </summary>
        [NonSerialized]
        public Vector2 BuildingJointPos0; 
		[NonSerialized]
		public Vector2 BuildingJointPos1;

		ConstructionPlane constructionPlane;
		
		private GameObject _GetGameObject(string name)
		{
			GameObject result = GameObject.Find(name);
			
			if(result == null)
			{
				Debug.LogError("Object does not exist: " + name);
			}
			
			return result;
		}
		
        /// <summary>
        /// Fixed plane-unit distance, not scaled by zoom, within which an existing joint beats the
        /// grid point as a snap target.
        /// </summary>
        const float jointSnapRadius = 0.5f; 
		
		public bool debugElementRemoval = false;
		const float debugDrawTime = 3f;
		float elementRemovalRadius;
		float jointSelectionRadius;
		/// <summary>
		/// Base radius for long-press joint hits, later zoom-scaled by
		/// GetZoomScaledAndMinimumBound; a pen gets half the finger radius, and a mouse gets the
		/// smallest.
		/// </summary>
		float longPressJointSelectionRadius
		{
			get
			{
				if(DeviceInput.IsCurrentlyUsingTouchInput())
				{
					if(DeviceInput.IsUsingPen())
					{
						return 3.0f/8.0f;
					}
					else
					{
						return 3.0f/4.0f;
					}
				}
				else
				{
					return 0.2f;
				}
			}
		}


		private float constructionPlaneZ;
		private float curControllerMoveTime;

		BridgeLinkType _currentLinkBuildType;
		
        
		
		
		BridgeController _bridgeController;

        List<BridgeConstructionElement> _BridgeElements;
		BridgeConstructionElement _elementBehindCursor;
		
		/// <summary>
		/// Cursor projected onto the construction plane without any grid snapping; used for joint
		/// lookups and for the drag direction when a link has to be shortened.
		/// </summary>
		public Vector2 UnalignedCursorPosOnPlane
		{
			get
			{	
				return BridgeController.WorldToPlaneCoord(cameraMovement.currentMover.ScreenToWorldPointOnPlane(cursorPosition.cursorPosition_SS));
			}
		}
		
		
		protected Vector2 _CurrentMouseBorderScrolling;
		protected Rect _cameraRect;

		private CameraMovement cameraMovement;
		private CursorPosition cursorPosition;
		/// <summary>
		/// When CursorPosition reports no update, the controller hold time resets so the stick
		/// acceleration curve restarts; otherwise a high frame rate is requested so the moved
		/// cursor renders promptly.
		/// </summary>
		public void SetCursorPosition(Vector2 position, float updateElementRadiusMultiplier=1f)
		{
			if (!CursorPosition.instance.UpdatePosition(position))
			{
				curControllerMoveTime = 0f;
			}
			else
			{
				_bridgeController.RequestHighFPSNextFrame();
			}
		}

		/// <summary>
		/// The base and both services must finish initializing first, because later code reads
		/// cameraMovement and cursorPosition in every cursor and radius calculation.
		/// </summary>
		protected override IEnumerable AwakeEx()
		{
			yield return InitializationBehaviour.WaitAll(
				base.AwakeEx(),
				GetService<CameraMovement>(out cameraMovement, null, false,true,true),
				GetService<CursorPosition>(out cursorPosition, null, false,true,true)
			);
			
			UpdateRadii();
			PointerTypeManager.instance.OnInputTypeChanged += _PointerType_OnInputTypeChanged;
			
			_state = State.ReadyToBuild;
			_currentLinkBuildType = BridgeLinkType.OsmBridgeTypeDefault;
			
			GameObject gameController = _GetGameObject("GameController");
			_bridgeController = gameController.GetComponent<BridgeController>();

			constructionPlane = (ConstructionPlane)FindObjectOfType(typeof(ConstructionPlane));
			constructionPlaneZ = constructionPlane.transform.position.z;
		}

		/// <summary>
		/// The handler is only removed when PointerTypeManager still exists, so teardown order
		/// between the two singletons does not matter.
		/// </summary>
		protected override void OnDestroyEx()
		{
			base.OnDestroyEx();
			
			if(PointerTypeManager.DoesSingletonInstanceExist())
			{
				PointerTypeManager.instance.OnInputTypeChanged -= _PointerType_OnInputTypeChanged;
			}
		}
		
		/// <summary>
		/// A drag is cancelled first because its start was vetted with the radii of the old input
		/// type.
		/// </summary>
		private void _PointerType_OnInputTypeChanged()
		{
			CancelBuild();
			UpdateRadii();
		}
		
		/// <summary>
		/// Radii are in plane units before zoom scaling; touch uses larger values to suit a
		/// fingertip.
		/// </summary>
		private void UpdateRadii()
		{
            if (!DeviceInput.IsCurrentlyUsingTouchInput())
			{
				elementRemovalRadius = 0.1f;
				jointSelectionRadius = 0.1f;
			}
			else
			{
				elementRemovalRadius = 1.0f;
				jointSelectionRadius = 0.75f;
			}
		}

        /// <summary>
        /// Each axis goes through RoundToMultiple with the construction plane's rounding interval.
        /// </summary>
        public Vector2 AlignToGrid(Vector2 position)
        {
            Vector2 alignedPosition;
            alignedPosition.x = Round(position.x);
            alignedPosition.y = Round(position.y);
            return alignedPosition;
        }

        private float Ceil(float f) { return RoundToMultiple(f, NumberHelper.Ceil); }
        private float Floor(float f) { return RoundToMultiple(f, NumberHelper.Floor); }
		private float Round(float f) { return RoundToMultiple(f, NumberHelper.Round ); }
		
		private float RoundToMultiple(float f, Func<float, float, float> function) { return function(f, GetRoundingInterval()); }

        private float GetRoundingInterval()
        {
			return constructionPlane.GetRoundingInterval();
        }
		
        /// <summary>
        /// Picks a link end point near dstPosition that is not farther from srcPosition than
        /// dstPosition is; used to snap a link that was shortened to its maximum length. Example:
        /// src (0,0), dst (2.7,0), candidates (2,0) and (3,0): (3,0) lies 3 away, beyond 2.71, so
        /// (2,0) wins with angle 0. If every candidate is filtered out, Vector2.zero is returned.
        /// </summary>
        private Vector2 AlignToNearestGridPointOrJoint(Vector2 srcPosition, Vector2 dstPosition)
        {
			Vector2 nearestJointPos = Vector2.zero;
			
			List<Vector2> jointCandidatePositions = new List<Vector2>(5);
			// The four grid points around dst, from Floor and Ceil on each axis.
			jointCandidatePositions.AddRange(
				new Vector2[]{
					new Vector2(Floor(dstPosition.x), Ceil(dstPosition.y)),
					new Vector2(Ceil(dstPosition.x), Ceil(dstPosition.y)),
					new Vector2(Floor(dstPosition.x), Floor(dstPosition.y)),
					new Vector2(Ceil(dstPosition.x), Floor(dstPosition.y))
				});
			
			// An existing joint joins the candidates only inside the fixed snap radius.
			if(_bridgeController.GetNearestJointPosition(dstPosition, ref nearestJointPos) && IsJointInsideSnapRadius(nearestJointPos, dstPosition))
			{
				jointCandidatePositions.Add(nearestJointPos);
			}
	
			Vector2 jointPosCandidate = new Vector2();
					
			float bestAngle = Mathf.Infinity;
			float distSrcDst = Vector2.Distance(dstPosition, srcPosition);
			
			foreach(Vector2 curJointPosCandidate in jointCandidatePositions)
			{
				// The 0.01 tolerance keeps a candidate lying at exactly the dst distance.
				if( Vector2.Distance(curJointPosCandidate, srcPosition) > distSrcDst + 0.01f )
					continue;
				
				// Angle at src between the candidate direction and the intended direction; the
				// smallest deviation wins, so the link keeps its heading.
				float angle = Mathf.Abs(Vector2.Angle(srcPosition - curJointPosCandidate, srcPosition - dstPosition));
				
				if(angle < bestAngle)
				{
					bestAngle = angle;
					jointPosCandidate = curJointPosCandidate;
				}
			}			
			
			return jointPosCandidate;
        }
		
		/// <summary>
		/// Uses the zoom-scaled jointSelectionRadius, unlike IsJointInsideSnapRadius, which uses a
		/// fixed distance.
		/// </summary>
		bool IsJointInsideScreenSelectionRadius(Vector2 joint, Vector2 sample)
		{
			float radius = GetZoomScaledAndMinimumBound(jointSelectionRadius);
			return Vector2.Distance(joint, sample) <= radius;
		}
		
		bool IsJointInsideSnapRadius(Vector2 joint, Vector2 sample)
		{
			return Vector2.Distance(joint, sample) <= jointSnapRadius;
		}
		
		/// <summary>
		/// Changing the type drops a running drag back to ReadyToBuild, which removes its preview
		/// through _OnExitState.
		/// </summary>
		public void SetCurrentBuildType(BridgeLinkType type)
		{
			if(_currentLinkBuildType != type)
			{
				currentState = State.ReadyToBuild;
				_currentLinkBuildType = type;
			}
		}
		
		public BridgeLinkType GetCurrentBuildType()
		{
			return _currentLinkBuildType;
		}
		
		/// <summary>
		/// World units per screen pixel at the given distance for the perspective main camera:
		/// tan(fov/2)·distance / (height/2). Example: fov 60, distance 10, height 1080 gives
		/// 0.577·10/540 ≈ 0.0107.
		/// </summary>
		float _ScreenToWorldFactor(float cameraDistance)
		{
			return Mathf.Tan(Mathf.Deg2Rad * Camera.main.fieldOfView*0.5f) * (cameraDistance) / ((float)Screen.height * 0.5f);
		}
		
		/// <summary>
		/// NotForConstruction disables building and removal; the other entry points check this.
		/// </summary>
		bool IsInBuildMode()
		{
			return _currentLinkBuildType != BridgeLinkType.NotForConstruction;
		}
		
		/// <summary>
		/// The start position is stored before the state change because entering Building reads it
		/// to place BuildingJointPos0.
		/// </summary>
		public void StartBuildingElement(Vector2 startPosition_PS)
		{
			StartBuildPosition_PS = startPosition_PS;
			currentState = State.Building;
		}
		
        /// <summary>
        /// Uses the zoom-scaled selection radius around the raw cursor, not the snapped one.
        /// </summary>
        public bool IsThereAlreadyAJoint()
        {
            Vector2 foundJointPos = Vector2.zero;
            if (_bridgeController.GetNearestJointPosition(UnalignedCursorPosOnPlane, ref foundJointPos) && IsJointInsideScreenSelectionRadius(foundJointPos, UnalignedCursorPosOnPlane))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only vets the start and does not change state; the caller follows with
        /// StartBuildingElement. The undo count is reset and the element list cached, and the cache
        /// is dropped again when the start point is rejected.
        /// </summary>
        public bool PrepareStartBuildingElement(Vector2 startPosition_PS)
		{
			if(_bridgeController.IsMouseOverGUI() || _state != State.ReadyToBuild || !IsInBuildMode())
			{
                return false;
			}
			
			Ingame.instance.ResetUndoCount();
			
			_BridgeElements = _bridgeController.GetAllConstructionElements();

            if (CursorPositionSnapper.instance.IsCursorPosOnPlaneValid)
            {
                if(_bridgeController.CanAddLinkAtPosition(_currentLinkBuildType, startPosition_PS, true, null)) 
				{
					return true;
				}
				else
				{
					_BridgeElements = null;
				}
			}
			
			return false;
		}
		
        /// <summary>
        /// Refreshes the end point from the cursor, then either commits the link, rejects it (with
        /// the mouse it may re-chain from the joint under the cursor), or refuses because the UI
        /// disallows building. The out value is the new end joint only on success.
        /// </summary>
        public bool EndBuildingElement(out Vector2 lastBuiltJointPosition_PS)
        {
            if (_state != State.Building || !IsInBuildMode() || !CursorPositionSnapper.instance.IsCursorPosOnPlaneValid)
            {
                lastBuiltJointPosition_PS = Vector2.zero;
                return false;
            }

            _BridgeElements = _bridgeController.GetAllConstructionElements();

            UpdateBuildJointPosition();

            if (LevelController.Instance.CanBuildCurrentBuildingUI())
            {
                if (_IsValidBuildingPos())
                {
                    // BuildingJointPos1 may already have been clamped to the maximum length by
                    // _UpdateBuildingElement, so the committed link matches the preview.
                    _bridgeController.AddLinkWithChangeNotification(_currentLinkBuildType, BuildingJointPos0, BuildingJointPos1, BuildTrackMode.None, false, true);
                    AudioController.Play("BuildLink");
                    this.currentState = State.ReadyToBuild;
                    lastBuiltJointPosition_PS = BuildingJointPos1;
                    return true;
                }
                else
                {
                    this.currentState = State.ReadyToBuild;
                    
                    // Mouse only: if the snapped cursor sits on an existing joint that can take a
                    // link, a new drag starts there at once. ReadyToBuild was set first, so the
                    // old preview has already been cleared.
                    if(!DeviceInput.IsCurrentlyUsingTouchInput())
                    {
						CursorPositionSnapper.instance.UpdateElementNow();

        				Vector2 position = CursorPositionSnapper.instance.snappedCursorPosition_PS;
        				if(_bridgeController.IsJointAtPos(position,null) && _bridgeController.CanAddLinkAtPosition(_currentLinkBuildType, position, true, null))
        				{
        					StartBuildPosition_PS = position;
        					this.currentState = State.Building;
                        	AudioController.Play("BuildJoint");
        				}else
                        	AudioController.Play("BuildError");
                    }
					else
                       AudioController.Play("BuildError");
                }
            }
            else
            {
                // The link limit is checked separately so its message appears only for that cause;
                // other refusals just play the error sound.
                bool maxLinksReached = LevelController.Instance.IsMaximumLinkCountReached(); //test, whether the maximum amount of links is reached

                this.currentState = State.ReadyToBuild;
                AudioController.Play("BuildError");

                if (maxLinksReached)
                {
                    Ingame.instance.ShowMessageBox(Ingame.instance.messageTooManyLinksBuilt);
                }
            }

            lastBuiltJointPosition_PS = Vector2.zero;
            return false;
        }
		
		public bool IsPlacingElementInBuildMode()
		{
			return IsPlacingElement() && IsInBuildMode();
		}
		
		/// <summary>
		/// When the controller batches links, only the end point is updated here and the preview is
		/// not rebuilt.
		/// </summary>
		public void UpdateElementEndPoint(Vector2 pointerPosition)
		{
			UpdateBuildJointPosition();
			if(!_bridgeController.batchableLinks)
				_UpdateBuildingElement();
		}
		
		/// <summary>
		/// Refused while dragging, over GUI, or outside build mode; the nearest removable element
		/// under the position is removed.
		/// </summary>
		public void RemoveElement(Vector2 screenPosition)
		{
			if(_bridgeController.IsMouseOverGUI() || _state != State.ReadyToBuild || !IsInBuildMode())
			{
				return;
			}
				
			BridgeConstructionElement element = _GetRemovableElement(screenPosition);
			if(element != null)
			{
				_bridgeController.RemoveElementWithChangeNotification(element);
				AudioController.Play("BuildRemove");
			}
		}
		
		/// <summary>
		/// Does nothing when the cursor is off the plane, so Pos1 keeps its last value.
		/// </summary>
		private void UpdateBuildJointPosition()
		{
			if(CursorPositionSnapper.instance.IsCursorPosOnPlaneValid)
			{
				Vector2 bestPosition;
				if (_currentLinkBuildType == BridgeLinkType.OsmBridgeTypeSuspension)
				{
					//free in y direction, but snapped in x direction
					bestPosition.x = BuildingJointPos0.x;
					// Suspension links only grow upward from Pos0.
					bestPosition.y = Mathf.Max(CursorPositionSnapper.instance.snappedCursorPosition_PS.y,BuildingJointPos0.y);

                    // Example: Pos0 (4,0) and snapped y 1 give an end point of (4,3).
                    if (bestPosition.y > 0 && bestPosition.y < 3 && Mathf.Approximately (BuildingJointPos0.y, 0))
                        bestPosition.y = 3; //since the suspension bridge has a slightly higher y-pivot than its bounding box, it is seems to still be in lava
				}
				else
				{
					//use best snap position
						bestPosition = CursorPositionSnapper.instance.snappedCursorPosition_PS;

                		Vector2 nearestJointPos = Vector2.zero;
						// A nearby existing joint overrides the grid snap unless it is Pos0
						// itself, which would give a zero-length link.
						if(_bridgeController.GetNearestJointPosition(UnalignedCursorPosOnPlane, ref nearestJointPos) 
							&& IsJointInsideSnapRadius(nearestJointPos,UnalignedCursorPosOnPlane) 
							&& !BridgeController.AreJointPositionsTheSame(nearestJointPos, BuildingJointPos0))
						{
							bestPosition = nearestJointPos;					
						}
				}
                // Redraws only if the end point changed.
                _SetBuildingJointPos1(bestPosition);
			}
		}

		/// <summary>
		/// Skipped outside Normal and Tutorial. A mouse drives the cursor directly; a stick moves
		/// it at a speed read from digitalCursorSpeed by hold time, times deltaTime, scaled to a
		/// 1920-pixel reference width. Example: with the default curve after 1 s held, the speed is
		/// 650 px/s at 1920 wide and 325 px/s at 960 wide.
		/// </summary>
		private void Update()
		{
			if (Ingame.instance.currentState != Ingame.State.Normal && Ingame.instance.currentState != Ingame.State.Tutorial)
				return;

			switch(PointerTypeManager.instance.lastPointerType)
			{
				case PointerTypeManager.PointerType.MOUSE:
					SetCursorPosition(Input.mousePosition);
					break;
				
				case PointerTypeManager.PointerType.CONTROLLER:
					Vector2 moveDir = new Vector2(player.GetAxis("CursorHorizontal"), player.GetAxis("CursorVertical"));

					// Releasing the stick resets the hold time, so the next movement starts slow
					// again.
					if (moveDir.sqrMagnitude > 0) 
					{
						curControllerMoveTime += Time.deltaTime;
					}
					else
					{
						curControllerMoveTime = 0f;
						break; //cursor not moving
					}

					float speedScale = 1.0f;

					speedScale *= Time.deltaTime;

					Vector2 deltaCursorPos_SS = moveDir * digitalCursorSpeed.Evaluate(curControllerMoveTime) * speedScale;
					deltaCursorPos_SS = deltaCursorPos_SS / 1920.0f * Screen.width;
					SetCursorPosition(cursorPosition.cursorPosition_SS + deltaCursorPos_SS);
					break;
			}

		}
		
        /// <summary>
        /// In Tutorial, building is allowed only while BuildTutorial is in progress.
        /// </summary>
        private static bool CanBuild()
        {
            Ingame.State gameState = Ingame.instance.currentState;

            //Building in normal mode
            if (gameState == Ingame.State.Normal)
                return true;
            
            //Building in Tutorial State
            if (gameState == Ingame.State.Tutorial && BuildTutorial.Instance.isInProgress)
                return true;

            return false;
        }

        /// <summary>
        /// Hover highlight: the first element the cursor ray hits is selected, and every element
        /// after it is deselected without being tested.
        /// </summary>
        void _UpdateSelectedElements()
        {
            if (!CanBuild())
                return;

            if (!(_state == State.ReadyToBuild))
            {
                return;
            }

            Ray ray = cameraMovement.currentMover.viewCamera.ScreenPointToRay(cursorPosition.cursorPosition_SS);
            int selectedCounter = 0;
            _elementBehindCursor = null;
            _BridgeElements = _bridgeController.GetAllConstructionElements();

            foreach (BridgeConstructionElement e in _BridgeElements)
            {
                //if hover multiple connections: force unselect
                if (selectedCounter > 0)
                {
                    e.Deselect();
                    continue;
                }
                if (e is BridgeLink)
                {
                    BridgeLink bridgeElement = (BridgeLink)e;
                    // Suspension links test their lower, tunnel and upper parts in that order and
                    // stop at the first hit.
                    if (bridgeElement.LinkType == BridgeLinkType.OsmBridgeTypeSuspension)
                    {
                        if (bridgeElement._lowerPart && _CastIntersectionRay(e, bridgeElement._lowerPart, ray))
                            selectedCounter++;
						else if(bridgeElement._tunnelPart && _CastIntersectionRay(e, bridgeElement._tunnelPart, ray))
							selectedCounter++;
                        else if(bridgeElement._upperPart && _CastIntersectionRay(e, bridgeElement._upperPart, ray))
							selectedCounter++;
                    }
                    else
                    {
                        if (_CastIntersectionRay(e, e.gameObject, ray))
                            selectedCounter++;
                    }
                }
                else if (_CastIntersectionRay(e, e.gameObject, ray))
                {
                    selectedCounter++;
                }
            }
        }

        /// <summary>
        /// Collider.Raycast ignores disabled colliders, so a disabled collider is enabled for the
        /// test and then disabled again. While the joint mover is in control nothing is selected or
        /// deselected. On a miss only the first child is tried, and its result is returned. An
        /// object without a collider returns false without checking its children.
        /// </summary>
        protected bool _CastIntersectionRay(BridgeConstructionElement e, GameObject go, Ray ray)
        {
            bool selected = false;
            if (!go.GetComponent<Collider>())
                return false;

            bool colliderWasDisabled = false;  //ugly hack to fix disabled colliders, occours if multiple things are selected
            if (!go.GetComponent<Collider>().enabled)
            {
                go.GetComponent<Collider>().enabled = true;
                colliderWasDisabled = true;
			}
			
			//don't select anything at all if we're still controlling the joint - the path intersection raycast test is still just for the selected path intersection
			if(!Ingame.instance.IsJointMoverInControl())
			{
				RaycastHit hit;
				if (go.GetComponent<Collider>().Raycast(ray, out hit, 1000))
				{
					e.Select();
					_elementBehindCursor = e;
					selected = true;
				}
				else
					e.Deselect();
			}
			
            if (colliderWasDisabled)
                go.GetComponent<Collider>().enabled = false;

            if (!selected)
            {
                for (int i = 0; i < go.transform.childCount;i++ )
                {
                    GameObject child = go.transform.GetChild(i).gameObject;
                    if (child)
                        return _CastIntersectionRay(e, child, ray);
                }
            }

            return selected;
        }
		
		/// <summary>
		/// Does nothing until AwakeEx has assigned the bridge controller.
		/// </summary>
		public void _DeselectAll()
		{
			if(_bridgeController != null)
			{
				_BridgeElements = _bridgeController.GetAllConstructionElements();
				foreach(BridgeConstructionElement e in _BridgeElements)
				{
					e.Deselect();
				}
			}
		}
		
		/// <summary>
		/// Finds removable candidates with a zoom-scaled sphere cast and ranks them by plane
		/// distance from the point where the ray meets the construction plane. Invalid links and
		/// joints are skipped. Elements that are neither keep infinite distance and can never win.
		/// Returns null outside ReadyToBuild.
		/// </summary>
		private BridgeConstructionElement _GetRemovableElement(Vector3 screenPosition)
		{
			BridgeConstructionElement bestElement = null;
			switch(_state) 
			{
				case State.ReadyToBuild:
				{
					Ray ray = Camera.main.ScreenPointToRay(screenPosition);
					
					// A ray parallel to the plane would divide by zero below.
					if(ray.direction.z == 0) //avoid special case of being parallel to plane
						break;

					float radius = GetZoomScaledAndMinimumBound(elementRemovalRadius);
					
					RaycastHit[] allHits = Physics.SphereCastAll(ray, radius);

					// Ray parameter at the plane depth. Example: origin z -10, plane z 0,
					// direction z 0.5 gives t = 20.
					float t = (constructionPlaneZ - ray.origin.z) / ray.direction.z;
					Vector2 rayPos = BridgeController.CoordPlane(ray.origin + t*ray.direction);

					float bestDist = Mathf.Infinity;

					// Subtracting the drawn joint radius lets a joint win whenever the cursor is
					// on its visible disc, even if a link centre line is closer.
					float jointDrawRadius = ScreenCentimeters2GridCoords(0.4f)+0.2f;//visual radius of a link joint

					
					foreach(RaycastHit rHit in allHits) 
					{
						BridgeConstructionElement element = rHit.transform.GetComponent<BridgeConstructionElement>();
						// Colliders may sit on a child object, so the parent is also checked for
						// the element.
						if(element == null && rHit.transform.parent)
							element = rHit.transform.parent.GetComponent<BridgeConstructionElement>();

						if (element != null && _bridgeController.IsRemovableElement(element))
						{
							float dist = Mathf.Infinity;

							BridgeLink link = element as BridgeLink;
							if(link != null)
							{
								if (!link.IsValid())
								{
									continue;
								}
								else
								{
									dist = _GetDistanceFromLink(rayPos, link);
								}
							}

							BridgeJoint joint = element as BridgeJoint;
							if(joint != null)
							{
								if (joint.IsValid())
								{
									dist = Vector2.Distance(rayPos, joint.GetCurrentPos());
									dist -= jointDrawRadius;
								}
								else
								{
									continue;
								}
							}

							if(dist < bestDist)
							{
								bestElement = element;
								bestDist = dist;
							}
						}
					}
					break;
				}
			}
			return bestElement;
		}

		/// <summary>
		/// Projects the camera focus point and a point 0.1 world units to its right into viewport
		/// space to get the viewport fraction per world unit. Multiplying by the screen width in cm
		/// gives cm per world unit, and the result is then halved. Example: 0.05 per unit on a 20
		/// cm screen is 1 cm per unit, so 0.4 cm returns 0.2.
		/// </summary>
		public float ScreenCentimeters2GridCoords(float cm)
		{
			float deltaOffset = 0.1f;
			Vector3 mainPositionPS = cameraMovement.currentMover.FocusPoint;
			Vector3 p0 = cameraMovement.currentMover.viewCamera.WorldToViewportPoint(mainPositionPS);

			mainPositionPS.x += deltaOffset;

			Vector3 p1 = cameraMovement.currentMover.viewCamera.WorldToViewportPoint(mainPositionPS);
			float distance = Vector3.Distance(p0,p1) / deltaOffset;

            float deviceWidth;
            if (Screen.dpi != 0)
            {
                deviceWidth = Device.widthInCentimeters;
            }
            else
            {
                //fallback for emulator
                deviceWidth = 20;
            }

            float worldPerScreenWidth = distance * deviceWidth;

            return cm / worldPerScreenWidth / 2.0f;
			
		}
		
		/// <summary>
		/// On an exception the link gets distance 999, so it ranks behind any nearby element.
		/// </summary>
		private float _GetDistanceFromLink(Vector2 gridPosition, BridgeLink link)
		{
			try
			{
				return Vector2Helper.DistanceFromLineSegment(link.GetJointPosition(0), link.GetJointPosition(1), gridPosition);
			}
			catch(System.Exception)
			{
                Debug.LogWarning("Caught exceotion: Invalid link in _GetDistanceFromLink");
				return 999f;
			}
		}
		
		public void CancelBuild()
		{
			_DeselectAll();
			
			if(_state == State.Building)
			{
				currentState = State.ReadyToBuild;
			}
		}

        public enum State
        {
            ReadyToBuild,
            Building
        }
		private State _state;
        /// <summary>
        /// Assigning the current value does nothing. The exit hook runs while the old state is
        /// still stored and the enter hook runs after it changes; observers are then notified
        /// through SetChanged.
        /// </summary>
        public State currentState
        {
            get { return _state; }
            private set
            {
                State oldState = _state;
                if (oldState == value)
                    return;

                _OnExitState(oldState, value);

                _state = value;

                _OnEnterState(oldState, value);
                this.SetChanged();
            }
        }
		private void _OnExitState(State oldState, State newState)
		{
			if(oldState==State.Building)
			{
				_RemoveAllBuildingUIElements();
			}
		}
		
		private void _OnEnterState(State oldState, State newState)
		{		
			if(newState==State.Building)
			{
				_DeselectAll();
				_SetBuildingJointPos0(StartBuildPosition_PS);
			}
		}
		
        /// <summary>
        /// The end joint must fit before the link between the two positions is checked.
        /// </summary>
        private bool _IsValidBuildingPos()
        {
            if (!_bridgeController.CanAddLinkAtPosition(_currentLinkBuildType, BuildingJointPos1, false, null))
            {
                //joint wouldn't fit
                return false;
            }

            return _bridgeController.CanAddLink(_currentLinkBuildType, BuildingJointPos0, BuildingJointPos1, false, null);
        }

		
		private void _RemoveAllBuildingUIElements()
		{
			BridgeController.instance.DestroyAllBuildingUIElements();
		}
		
		public Vector2 cursorSSPosBorder = new Vector2(200,100);
		/// <summary>
		/// Cursor speed in pixels per second at a 1920-pixel reference width, keyed by seconds the
		/// stick has been held.
		/// </summary>
		public AnimationCurve digitalCursorSpeed = new AnimationCurve(new Keyframe(0,100),new Keyframe(1,650));
		public float precisionModeMultiplier = 0.4f;

		internal bool IsPlacingElement()
		{
			return _state == State.Building;
		}

        /// <summary>
        /// Rebuilds the preview from scratch: it clears the UI, ensures a preview joint at Pos0,
        /// and, if the link is too long, clamps Pos1 toward the cursor to the maximum length
        /// (vertically for suspension links). It then previews the link when the controller allows
        /// it. Example: max 5, Pos0 (0,0), cursor (8,6) gives (4,3) before snapping.
        /// </summary>
        private void _UpdateBuildingElement()
        {
            _RemoveAllBuildingUIElements();

            if (_state != State.Building)
            {
                return;
            }

            BridgeController bridgeController = BridgeController.instance;
            if (!bridgeController.IsJointAtPos(BuildingJointPos0, null))
            {
                bridgeController.AddJoint(BuildingJointPos0, true);
            }

            if (BuildingJointPos0 == BuildingJointPos1)
                return;

            Vector2 difference = BuildingJointPos1 - BuildingJointPos0;
            float newLength = difference.magnitude;

            if (newLength > 0)
            {
                BridgeLinkType linkType = GetCurrentBuildType();
                if (!bridgeController.IsValidLinkBuildLength(linkType, newLength))
                {
                    float newMaximumLength = bridgeController.GetMaxLength(linkType);

                    Vector2 deltaVectorToCursor = UnalignedCursorPosOnPlane - BuildingJointPos0;
                    
                    if (linkType == BridgeLinkType.OsmBridgeTypeSuspension)
                    {
                        deltaVectorToCursor.x = 0;
                    }

                    Vector2 deltaNormalized = deltaVectorToCursor.normalized;

                    Vector2 unrounded = BuildingJointPos0 + deltaNormalized * newMaximumLength;


                    BuildingJointPos1 = AlignToNearestGridPointOrJoint(BuildingJointPos0, unrounded);
                }

                if (bridgeController.CanAddLink(GetCurrentBuildType(), BuildingJointPos0, BuildingJointPos1, true, null))
                {
                    bridgeController.AddLink(GetCurrentBuildType(), BuildingJointPos0, BuildingJointPos1, BuildTrackMode.None, true, false, false);
                }
            }
        }
		
		/// <summary>
		/// Pos1 is reset with Pos0, so a new drag starts as a bare joint; the preview is redrawn
		/// only on change.
		/// </summary>
		private void _SetBuildingJointPos0(Vector2 pos)
		{
			if(BuildingJointPos0 != pos)
			{
				BuildingJointPos0 = pos;
				BuildingJointPos1 = pos;
				_UpdateBuildingElement();
			}
		}
		
		private void _SetBuildingJointPos1(Vector2 pos)
		{
			if(BuildingJointPos1 != pos)
			{
				BuildingJointPos1 = pos;
				_UpdateBuildingElement();
			}
		}

		/// <summary>
		/// Scales a base radius by camera zoom/10 but never below the base. Example: base 0.75
		/// gives 1.5 at zoom 20, and stays 0.75 at zoom 5.
		/// </summary>
		float GetZoomScaledAndMinimumBound (float f)
		{
            float scaledF = cameraMovement.currentMover.GetCameraZoom_PS()/10 * f;
            return Mathf.Max(f, scaledF);
		}
		
		public static bool IsPlatformWhereFoldoutsHide()
		{
			return DeviceInput.IsCurrentlyUsingTouchInput();
		}
		
		public bool IsJointInsideLongPressScreenSelectionRadius(Vector2 joint, Vector2 sample)
		{
			return IsJointInsideScreenSelectionRadius(joint, sample, longPressJointSelectionRadius);
		}
		
		public bool IsJointInsideScreenSelectionRadius(Vector2 joint, Vector2 sample, float radius)
		{
			float radiusInGridUnits = GetZoomScaledAndMinimumBound(radius);
			
			return Vector2.Distance(joint, sample) <= radiusInGridUnits;
		}
		
		/// <summary>
		/// -1 marks the value as not yet set; validation sets it to 0.
		/// </summary>
		static int useTouchInputForWinMetro = -1;
		
		static void _ValidateUseTouchInputForWinMetro()
		{
			if (useTouchInputForWinMetro == -1)
			{
				useTouchInputForWinMetro = 0;
			}
		}

        /// <summary>
        /// Serializable so these limits can be edited in the inspector through
        /// autoTrackBuildConstraints.
        /// </summary>
        [Serializable]
        public class AutoTrackBuildConstraints
        {
            public float maxAngleToXAxis = 45;
            public float maxAngleToExistingTrack = 20;
        }

        public AutoTrackBuildConstraints autoTrackBuildConstraints;

		/// <summary>
		/// Rewired player 0, fetched on first use and cached.
		/// </summary>
		Rewired.Player _player;
		public Rewired.Player player { 
			get {
				if(_player == null) {
					_player = Rewired.ReInput.players.GetPlayer(0);
				}
				return _player;
			}
		}
}
