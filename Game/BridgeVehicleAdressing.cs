/*
 * Simulates a vehicle: a Vehicle body and its VehicleWheel children each apply BridgeController
 * gravity, computed in plane coordinates and converted to world space, on every physics step. In
 * Awake, each wheel finds its Vehicle on its parent or grandparent and registers itself, adding
 * its rigidbody mass to the vehicle's physics-mass total. Wheels with recent contact also apply
 * the vehicle's propulsion, scaled by their share of mass. The body tracks peak height, explosion
 * state and collision sounds, and it reports achievements.
 */
using System.Collections.Generic;
using UnityEngine;

using TordeRel;

[AddComponentMenu("TordeRel/Bridge/Vehicle/Vehicle")]
public class Vehicle : MonoBehaviour {
    public float VehicleGameMass { get; set; }

    public float VehiclePhysicsMass {
        get {
            return _TotalMass; 
        } 
        set {
            _TotalMass = value;
        }
    }

    public float maxHeight { get; private set; }

    public bool isExploded {
        get {
            if (noExplosionObject) {
                return false;
            }

            // The Explosion lookup runs once; when no ancestor has one, noExplosionObject is set
            // so later reads return false without searching again.
            if (_explosion == null) {
                _explosion = gameObject.FindFirstInAncestors<Explosion>();

                if (_explosion == null) {
                    noExplosionObject = true;
                    return false;
                }
            }
            return _explosion.isExploded;
        }
    }

    public float currentSpeed {
        get {
            // Half the velocity magnitude; for example, a velocity of 4 gives 2, which equals the
            // default Speed and stops further propulsion.
            return GetComponent<Rigidbody>().velocity.magnitude / 2f;
        }
    }


    void Awake() {
        // The body's mass is taken from WheelSuspension and the physics-mass total restarts from
        // it; registered wheels then add their own masses.
        GetComponent<Rigidbody>().mass = WheelSuspension;
        _TotalMass = GetComponent<Rigidbody>().mass;

        _awakeTime = Time.time;

        maxHeight = 0;
    }



    public Vector2 GetPropulsion() {
        // Propulsion starts StartEngineTime seconds after Awake, or at once when the Dlc2Trains
        // check passes, and only while currentSpeed is below Speed.
        if (Time.time - _awakeTime > StartEngineTime || Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains()) {
            if (currentSpeed < Speed) {
                Vector2 thrust = BridgeController.CoordPlane(-transform.right);

                // The dot product with the +x axis is the cosine of the thrust angle, clamped to 0
                // so that thrust facing backwards gives none; at 60 degrees it is 0.5, and with
                // decelerateIfClimbing 2 the factor becomes 0.25.
                float slope = Mathf.Max(0, Vector2.Dot(thrust.normalized, new Vector2(1f, 0)));
                float slopeFactor = Mathf.Pow(slope, BridgeController.instance.decelerateIfClimbing);

                return thrust * (slopeFactor * Acceleration);
            }
        }
        return new Vector2(0f, 0f);
    }

    void FixedUpdate() {
        var gravityForce = BridgeController.CoordWorld(BridgeController.instance.GetGravityAcceleration() * GetComponent<Rigidbody>().mass);
        GetComponent<Rigidbody>().AddForce(gravityForce);

        BridgeController.LimitVelocity(GetComponent<Rigidbody>());


        if (Dlc1.IsCurrentLevelOfDefaultWorld() && !isExploded) {
            // Because maxHeight starts at 0, a vehicle that stays below plane y 0 leaves it at 0.
            maxHeight = Mathf.Max(maxHeight, BridgeController.CoordPlane(GetComponent<Rigidbody>().position).y);

            if (maxHeight >= 5f) {
                SingletonMonoBehaviour<Achievements>.Instance.VehicleFlyingAtLeast5GridUnitsHigh.Report(100f);
            }
        }
    }

    public void RegisterWheel(VehicleWheel wheel) {
        _wheels.Add(wheel);
        _TotalMass += wheel.GetComponent<Rigidbody>().mass;
    }

    public int GetWheelCount() {
        return _wheels.Count;
    }

    void OnCollisionEnter(Collision collision) {
		// Trigger colliders are ignored for both the sound and the achievement.
		if (collision.collider.isTrigger) {
			return;
		}

        // After an explosion, the sound plays only if playCollisionSoundIfExploded is set.
        if (!isExploded || playCollisionSoundIfExploded) {
            BridgeController.instance.PlayCollisionSound(this, "VehicleCollision");
        }


        if (BridgeController.instance.IsEmptyBridge() && SingletonMonoBehaviour<Achievements>.DoesInstanceExist()) {
            SingletonMonoBehaviour<Achievements>.Instance.EmptyLevelSimulated.Report(100f);
        }
    }


    public float Speed = 2f;
    public float Acceleration = 1f;
    public float StartEngineTime = 0.5f;

    List<VehicleWheel> _wheels = new List<VehicleWheel>();

    float _awakeTime;
    float _TotalMass = 1f;

    public float WheelSuspension = 1f;

    [SerializeField]
    public bool triggerCheckpointIfExploded = true;

    [SerializeField]
    public bool triggerCheckpoints = true;

    [SerializeField]
    bool playCollisionSoundIfExploded = true;

    Explosion _explosion;
    bool noExplosionObject;
}

[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("TordeRel/Bridge/Vehicle/VehicleWheel")]
public class VehicleWheel : MonoBehaviour {
    public float Force = 1f;
    public float ForceFadeInDistance = 0.1f;
    public float Radius = 0.1f;
    

    protected Vehicle _vehicle;
    int _GroundContactCount;

    public bool HasGroundContact {
        get { return _GroundContactCount > 0; }
        set {
            if (value) {
                // Contact sets the counter to 2, and each FixedUpdate lowers it by 1. Since
                // FixedUpdate runs before Unity's collision callbacks, one physics step without
                // OnCollisionStay still reads as grounded, and a second missed step in a row
                // clears it.
                _GroundContactCount = 1 * 2; // *2 because of possible collision jitter
            } else if (_GroundContactCount > 0) {
                _GroundContactCount -= 1;
            }
        }
    }

    void Awake() {
        // The Vehicle is looked up on the parent first, then on the grandparent.
        _vehicle = transform.parent.GetComponent<Vehicle>();
        if (_vehicle == null) {
            _vehicle = transform.parent.parent.GetComponent<Vehicle>();
            if (_vehicle == null) {
                Debug.LogError("VehicleWheel without vehicle");
            }
        }

        _vehicle.RegisterWheel(this);
    }

	void OnCollisionStay( Collision collisionInfo ) {
		HasGroundContact = true;
	}

    void FixedUpdate() {
        var gravityForce = BridgeController.instance.GetGravityAcceleration() * GetComponent<Rigidbody>().mass;
        if (HasGroundContact) {
            // The vehicle's propulsion is multiplied by this wheel's mass portion, just as gravity
            // is multiplied by the wheel's own mass.
            gravityForce += _vehicle.GetPropulsion() * GetWheelMassPortion();
        }
        
        var worldGravityForce = BridgeController.CoordWorld(gravityForce);
        GetComponent<Rigidbody>().AddForce(worldGravityForce);

        HasGroundContact = false;
    }

    public float GetForce(float distance) {
        // distanceLeft is how far inside Radius the distance lies, and the force ramps up linearly
        // over the first ForceFadeInDistance. With the defaults Radius 0.1 and fade 0.1, a
        // distance of 0.05 gives half of Force, a distance of 0.1 or more gives 0, and only a
        // distance of 0 or less reaches full Force.
        float distanceLeft = Radius - distance;
        float wheelForce = 0.0f;
        if (distanceLeft > 0) {
            if (distanceLeft > ForceFadeInDistance) {
                wheelForce = Force;
            } else {
                wheelForce = Force * distanceLeft / ForceFadeInDistance;
            }
        }
        return wheelForce;
    }

    public float GetVehicleGameMass() {
        return _vehicle.VehicleGameMass;
    }

    public float GetVehicleGameMassPerWheel() {
        // The game mass is doubled before being split across the wheels; for example, 10 over 4
        // wheels gives 5.
        return _vehicle.VehicleGameMass * 2f / _vehicle.GetWheelCount();
    }

    public float GetWheelMassPortion() {
        // The wheel's own mass plus an even share of the body mass; for example, a 0.5 wheel on a
        // 4 body with 4 wheels gives 1.5.
        return GetComponent<Rigidbody>().mass + _vehicle.GetComponent<Rigidbody>().mass / _vehicle.GetWheelCount();
    }
}
