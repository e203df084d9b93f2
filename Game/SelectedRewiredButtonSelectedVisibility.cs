using UnityEngine;
using TordeRel;
using UnityEngine.EventSystems;

/// <summary>
/// Selected rewired action button visibility.
/// 
/// Visibility is switched to visible, when there is a selected rewired action button.
/// This implies UI navigation is utilized.
/// </summary>
public class SelectedRewiredButtonSelectedVisibility : Visibility<TordeRel.IBinding<RewiredButton>>
{
    /// <summary>
    /// Visible exactly while some button is selected, which only happens during UI navigation.
    /// </summary>
    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();
        SetVisible(service.IsBound);
    }
}
