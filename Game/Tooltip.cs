using UnityEngine;

/// <summary>
/// The tooltip that the GUI elements with a TooltipWidget share. The pointer entering an element
/// makes it the candidate; once the pointer has rested there for the delay, the element's tip is
/// triggered. Leaving the element hides the tooltip again.
/// </summary>
public abstract class Tooltip<T> : MonoBehaviour
{
    /// <summary>
    /// Seconds the pointer rests on an element before its tip shows; moving starts them again.
    /// </summary>
    public float delay = 0.5f;

    private bool _isEntered;
    private bool _isTriggered;
    private T _tip;
    private float _restingTime;
    private Vector3 _pointerPosition;

    protected virtual void Awake()
    {
    }

    protected virtual void Update()
    {
        if (!_isEntered || _isTriggered)
        {
            return;
        }

        if (Input.mousePosition != _pointerPosition)
        {
            _pointerPosition = Input.mousePosition;
            _restingTime = 0;
            return;
        }

        _restingTime += Time.deltaTime;
        if (_restingTime >= delay)
        {
            _isTriggered = true;
            OnTrigger(_tip);
        }
    }

    /// <summary>
    /// The pointer entered the element whose tip is given.
    /// </summary>
    public void Enter(T tip)
    {
        _tip = tip;
        _isEntered = true;
        _isTriggered = false;
        _restingTime = 0;
        _pointerPosition = Input.mousePosition;
        OnEnter();
    }

    /// <summary>
    /// The pointer left the element: the tooltip is hidden.
    /// </summary>
    public void Exit()
    {
        _isEntered = false;
        _isTriggered = false;
        OnExit();
        OnReset();
    }

    public abstract void OnTrigger(T tip);

    public abstract void OnReset();

    public abstract void OnEnter();

    public abstract void OnExit();
}
