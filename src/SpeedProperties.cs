/*
 * Computes a walker's speed from a base value and its modifiers, or 0 while frozen.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeedProperties
{
    [SerializeField]
    private float _speed    = 20.0f;

    private bool _frozen    = false;

    private float _landscapeModifier = 1.0f;

    private float _levelDesignModifier = 1.0f;

    public bool Frozen
    {
        get { return _frozen; }
        set { _frozen = value; }
    }

    public float LandscapeModifier
    {
        get { return _landscapeModifier; }
        set { _landscapeModifier = value; }
    }

    public float Speed
    {
        // A frozen walker has speed 0; otherwise a base of 20 with a landscape modifier of 0.5 and
        // a level modifier of 1 gives 10.
        get { return _frozen ? 0 : _speed * _landscapeModifier * _levelDesignModifier; }
    }
}
