/*
 * Takes the UI camera's OnPress and OnClick messages, records the pressed state and passes the
 * messages on to onPress and onClick unless the button is disabled. Setting isDisabled runs
 * OnDisabled only when the value changes, and disabling clears the pressed state. Subclasses can
 * override these handlers.
 */
using System;
using UnityEngine;

/// <summary>
/// A button driven by the UI camera's OnPress and OnClick messages. A disabled button raises
/// neither onPress nor onClick.
/// </summary>
public class UIBaseButton : MonoBehaviour
{
    public Action onClick;
    public Action<bool> onPress;

    /// <summary>
    /// The local scale taken in Awake, for subclasses to read.
    /// </summary>
    protected Vector3 _originalScale;

    private bool _isDisabled;
    private Transform _cachedTransform;

    public bool isPressed { get; private set; }

    public bool isDisabled
    {
        get { return _isDisabled; }
        set
        {
            // Setting the same value again does not run OnDisabled.
            if (_isDisabled != value)
            {
                _isDisabled = value;
                OnDisabled(value);
            }
        }
    }

    public BoxCollider boxCollider { get; private set; }

    public Transform cachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    protected virtual void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
        _originalScale = cachedTransform.localScale;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (_isDisabled)
        {
            // A disabled button leaves isPressed as it was, which disabling has already set to
            // false.
            return;
        }

        this.isPressed = isPressed;
        if (onPress != null)
        {
            onPress(isPressed);
        }
    }

    protected virtual void OnClick()
    {
        if (!_isDisabled && onClick != null)
        {
            onClick();
        }
    }

    protected virtual void OnDisabled(bool disabled)
    {
        if (disabled)
        {
            isPressed = false;
        }
    }
}
