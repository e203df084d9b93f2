using UnityEngine;

/// <summary>
/// Gives the scene's tooltip this GUI element's tip while the pointer is over the element, as the
/// element's PointableWidget finds it.
/// </summary>
[RequireComponent(typeof(PointableWidget))]
public class TooltipWidget<TTip, TTooltip> : MonoBehaviour
    where TTooltip : Tooltip<TTip>
{
    public TTip tip;

    private TTooltip _tooltip;
    private PointableWidget _pointableWidget;
    private bool _isOver;

    private void Start()
    {
        _pointableWidget = GetComponent<PointableWidget>();
        _tooltip = FindObjectOfType<TTooltip>();
        ReferenceChecker.Check(gameObject, _tooltip);
    }

    private void Update()
    {
        if (_tooltip == null)
        {
            return;
        }

        // The button on this element may have checked the pointer already this frame.
        if (!_pointableWidget.WasAlreadyUpdatedThisFrame())
        {
            _pointableWidget.CheckPointerOverWidget();
        }

        if (_pointableWidget.isOver == _isOver)
        {
            return;
        }

        _isOver = _pointableWidget.isOver;
        if (_isOver)
        {
            _tooltip.Enter(tip);
        }
        else
        {
            _tooltip.Exit();
        }
    }

    /// <summary>
    /// An element hidden under the pointer hides its tip too.
    /// </summary>
    private void OnDisable()
    {
        if (_isOver && _tooltip != null)
        {
            _isOver = false;
            _tooltip.Exit();
        }
    }
}
