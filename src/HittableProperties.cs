/*
 * Keeps a hittable's current and maximum hit points and its armor type, and holds the current
 * value between 0 and the maximum through its setters.
 */
using System;
using UnityEngine;

[Serializable]
public class HittableProperties
{
    [SerializeField]
    private int _maxHp  = 20;
    [SerializeField]
    private int _currentHp  = 20;
    [SerializeField]
    private HittableArmorType _armorType = HittableArmorType.E_KAMIKAZE;
    
    public int hitPoint
    {
        get { return _currentHp; }
        // Setting -5 gives 0, and setting 25 with a maximum of 20 gives 20.
        set { _currentHp = Mathf.Clamp( value, 0, _maxHp);}
    }
    public int maxHitPoint
    {
        get { return _maxHp; }
        set 
        { 
            _maxHp = value;
            // Lowering the maximum pulls the current value down, while raising it leaves the
            // current value unchanged.
            if( _currentHp > _maxHp ) { _currentHp = _maxHp; }
        }
    }

    public float HitPointRatio
    {
        // 10 of 20 gives 0.5; a zero maximum gives NaN or infinity rather than an error.
        get { return (float)_currentHp / (float)_maxHp; }
    }

    public HittableArmorType armorType
    {
        get { return _armorType; }
    }

    public void ResetHitPoint()
    {
        _currentHp      = _maxHp;
    }
}
