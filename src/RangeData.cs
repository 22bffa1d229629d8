/// <summary>
/// Pairs a range category with its distance; both are set once by the constructor and only read
/// afterwards, so the field default of 100 is always replaced.
/// </summary>
public class RangeData
{
    private RangeData.ERange _eRange;
    private float _rangeDistance = 100;

    public RangeData(float distance, RangeData.ERange eRange)
    {
        _rangeDistance = distance;
        _eRange = eRange;
    }
    public float RangeDistance
    {
        get
        {
            return _rangeDistance;
        }
    }

    public RangeData.ERange Range
    {
        get
        {
            return _eRange;
        }
    }


    public enum ERange
    {
        E_RANGE_SHORT,
        E_RANGE_LONG,
        E_RANGE_INFINITY
    };
}
