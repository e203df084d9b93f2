/*
 * Shows or hides all direct children by comparing the vehicle id reached in the current region and
 * level with the configured vehicleId, as either at least that id or exactly it. Awake computes
 * the state from the player profile. Either profile change event, including the free build mode
 * one, recomputes it from the id that event carries. Handlers are removed in OnDestroy only while
 * the profile singleton still exists.
 */
using TordeRel;
using UnityEngine;

public class VehicleProgressVisibility : MonoBehaviour
{
    public enum Mode
    {
        GreaterThanOrEqual,
        Equal
    }

    [SerializeField]
    VehicleId vehicleId;

    /// <summary>
    /// GreaterThanOrEqual ... visible if the current VehicleId is greater than or equal to the given VehicleId
    /// Equal ... visible if the current VehicleId is equal to the given VehicleId
    /// </summary>
    [SerializeField]
    [Tooltip("GreaterThanOrEqual ... visible if the current VehicleId is greater than or equal to the given VehicleId" +
             "\nEqual ... visible if the current VehicleId is equal to the given VehicleId")]
    Mode mode;

    Transform cachedTransform;

    void Awake()
    {
        cachedTransform = GetComponent<Transform>();

        // The handlers are removed in OnDestroy.
        PlayerProfile.instance.VehiclePassedIDChanged += OnVehiclePassIdChanged;
        PlayerProfile.instance.VehiclePassedID_freeBuildModeChanged += OnVehiclePassIdChanged;

        SetVisible(IsVisible());
    }

    void OnDestroy()
    {
        if (PlayerProfile.DoesSingletonInstanceExist())
        {
            PlayerProfile.instance.VehiclePassedIDChanged -= OnVehiclePassIdChanged;
            PlayerProfile.instance.VehiclePassedID_freeBuildModeChanged -= OnVehiclePassIdChanged;
        }
    }

    bool IsVisible()
    {
        switch (mode)
        {
            case Mode.GreaterThanOrEqual:
                return IsGreaterThanOrEqual();
            case Mode.Equal:
                return IsEqual();
        }

        return true;
    }

    bool IsGreaterThanOrEqual()
    {
        // The ids are compared as integers, so the enum order matters: with vehicleId cast to 2,
        // ids 2 and up show the children and 1 hides them.
        return (int)GetMaximumVehicleIdOfCurrentLevel() >= (int)vehicleId;
    }

    bool IsEqual()
    {
        return GetMaximumVehicleIdOfCurrentLevel() == vehicleId;
    }

    VehicleId GetMaximumVehicleIdOfCurrentLevel()
    {
        PlayerProfile playerProfile = PlayerProfile.instance;
        int region = RegionLoader.Instance.currentRegion;
        int level = LevelLoader.Instance.currentLevel;

        return playerProfile.GetMaximumVehicleId(region, level);
    }

    /// <summary>
    /// This uses the id the event passes rather than re-reading the profile maximum. A mode outside
    /// both cases leaves the children hidden here, while IsVisible falls back to visible.
    /// </summary>
    void OnVehiclePassIdChanged(VehicleId vehicleId)
    {
        bool isVisible = false;
        switch(mode)
        {
            case Mode.GreaterThanOrEqual:
                isVisible = (int)vehicleId >= (int)this.vehicleId;
                break;
            case Mode.Equal:
                isVisible = vehicleId == this.vehicleId;
                break;
        }

        SetVisible(isVisible);
    }

    void SetVisible(bool isVisible)
    {
        cachedTransform.SetChildrenActive(isVisible);
    }
}
