/*
 * Draws a dotted circle on the terrain at one range's distance around the bunker start point, and
 * can blink it by tinting a material shared by all the dots. Awake registers the component with
 * the in-game scene under its ERange through a static accessor, which GetInstance uses to find it.
 * Start builds the dots once from terrain height samples. BlinkFeedback starts a blink that Update
 * plays over the curve's length, passing the curve value to SetColor as a blend between the
 * resting and peak colors.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangeFeedback : MonoBehaviour
{
    private class RangeDot
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    [SerializeField]
    private float _dotSpacing = 10.0f;                                                              // Evaluate how many dot shoul be instantied 
    private float _dotOrientationSampleDistance = 1.0f;                                             // We check the height of the terrain at the both extremity of every of the dot. This is half of that distance in world space.

    [SerializeField]
    private AnimationCurve _blinkingCurve = new AnimationCurve();                                   // Curve that will define the color at he current time

    [SerializeField]
    private Color _unblinkingColor = new Color(1.0f, 1.0f, 1.0f, 0.23f);                            // Color of the range indicator when it doesn't blink
    [SerializeField]
    private Color _maxblinkingColor = new Color(1.0f, 0.5f, 0.0f, 1.00f);                           // Color of the range indicator when it reaches the max blinking
    [SerializeField]
    private RangeData.ERange _eRange;
    [SerializeField]
    private GameObject _dotPrefab;                                                                  // Prefab of the dot that will make up the range feedback

    /// <summary>
    /// Created in Start as a copy of the prefab's material; it stays null if Start exits early,
    /// which BlinkFeedback checks.
    /// </summary>
    Material _sharedMaterial;                                                                       // Shared material across all the dots

    private bool _blinking = false;
    /// <summary>
    /// Blink progress, 0 at the start and 1 at the end.
    /// </summary>
    private float _blinkingTime;
    private float _blinkingDuration;
    private float _blinkingInverseDuration;

    private GameObject _container;

    /// <summary>
    /// Static, so every range feedback shares one accessor; the first Awake fetches it, and any
    /// OnDestroy dismisses and clears it.
    /// </summary>
    private static InGameScene.InGameSceneAccessor _accessor = null;

    /// <summary>
    /// False until Start has built the container, and also when Start exits early.
    /// </summary>
    public bool Activated
    {
        get
        {
            return _container != null && _container.activeSelf;
        }
        set
        {
            // We deactivate only if needed
            if (_container != null && _container.activeSelf && !value)
                _container.SetActive(false);
            else if (_container != null && !_container.activeSelf && value)
                _container.SetActive(true);
        }
    }

    /// <summary>
    /// Returns null before any instance has run Awake, or after one has been destroyed.
    /// </summary>
    static public RangeFeedback GetInstance(RangeData.ERange eRange )
    {
        if (_accessor == null)
        {
            return null;
        }
        return _accessor.InGameSceneInstance.GetRange(eRange);

    }

    void OnDestroy()
    {
        if(_accessor != null)
        {
            _accessor.DismissAccessor();
        }
        _accessor = null;
    }

    void Awake()
    {
        if (_accessor == null)
        {
            _accessor = InGameScene.GetInGameSceneAccessor();
        }

        _accessor.InGameSceneInstance.RegisterRange(_eRange, this);
    }

    void Start()
    {
        if (Terrain.activeTerrain == null)
        {
            Debug.LogWarning("[Range] we abort here because there are no terrain");
            return;
        }

        // The blink lasts until the curve's last key; a curve with no key gives no blink time.
        _blinkingDuration = _blinkingCurve.length > 0 ? _blinkingCurve[_blinkingCurve.length - 1].time : 0.0f;
        _blinkingInverseDuration = 1.0f / _blinkingDuration;
        // The distance comes from the static range table indexed by the enum value, so the table
        // must follow ERange's order.
        float range = StaticGameData.ranges[(int)_eRange].RangeDistance;

        // The container sits beside this object under the same parent and holds every dot, so
        // Activated can show or hide them all together.
        _container = new GameObject();
        _container.name = "RangeBorder" + _eRange;
        _container.transform.parent = transform.parent;

        if (_dotPrefab == null)
        {
            Debug.LogError("Range feedback has no prefab!!!");
            return;
        }

        // Half the width of the prefab's first child, so slopes are sampled at the dot's two ends.
        _dotOrientationSampleDistance = _dotPrefab.transform.GetChild(0).transform.localScale.x * 0.5f;

        // Dots follow the circumference; e.g. range 100 with spacing 10 gives ceil(628.3 / 10) =
        // 63 dots, about 5.7 degrees apart.
        int dotCount = Mathf.CeilToInt(range * 2.0f * Mathf.PI / _dotSpacing);

        float angleBetweenDot = Mathf.PI * 2.0f / dotCount;

        Vector3 bunkerPos = Bunker.Instance.GetStartPoint();
        Vector3 terrainBottomLeft = Terrain.activeTerrain.transform.position;
        Vector3 terrainSize = Terrain.activeTerrain.terrainData.size;

        Vector3 terrainTopRight = terrainBottomLeft + terrainSize;

        Vector3 terrainMin = terrainBottomLeft;


        List<RangeDot> dotList = new List<RangeDot>();
        for (int i = 0; i < dotCount; i++)
        {
            float currentAngle = i * angleBetweenDot;
            Vector3 centerPosition = bunkerPos + new Vector3(range * Mathf.Cos(currentAngle), 0, range * Mathf.Sin(currentAngle));
            // Dots whose centre falls outside the terrain's x/z rectangle are skipped, so the ring
            // may have gaps.
            if (centerPosition.x > terrainMin.x && centerPosition.z > terrainMin.z && centerPosition.x < terrainTopRight.x && centerPosition.z < terrainTopRight.z)
            {
                Vector3 centerWorldPosition = centerPosition;
                Vector3 leftWorldPosition = centerPosition + Vector3.left * _dotOrientationSampleDistance;
                Vector3 rightWorldPosition = centerPosition - Vector3.left * _dotOrientationSampleDistance;
                Vector3 frontWorldPosition = centerPosition + Vector3.forward * _dotOrientationSampleDistance;
                Vector3 behindWorldPosition = centerPosition - Vector3.forward * _dotOrientationSampleDistance;

                // SampleHeight is relative to the terrain, so the terrain's own height is added
                // back.
                centerWorldPosition.y = Terrain.activeTerrain.SampleHeight(centerPosition) + terrainBottomLeft.y;
                leftWorldPosition.y = Terrain.activeTerrain.SampleHeight(leftWorldPosition) + terrainBottomLeft.y;
                rightWorldPosition.y = Terrain.activeTerrain.SampleHeight(rightWorldPosition) + terrainBottomLeft.y;
                frontWorldPosition.y = Terrain.activeTerrain.SampleHeight(frontWorldPosition) + terrainBottomLeft.y;
                behindWorldPosition.y = Terrain.activeTerrain.SampleHeight(behindWorldPosition) + terrainBottomLeft.y;

                float leftRightDifference = leftWorldPosition.y - rightWorldPosition.y;
                float frontBehindDifference = frontWorldPosition.y - behindWorldPosition.y;

                float leftRightHeight = (rightWorldPosition.y + leftWorldPosition.y) * 0.5f;
                float frontBehindHeight = (behindWorldPosition.y + frontWorldPosition.y) * 0.5f;

                RangeDot dot = new RangeDot();
                dot.position = centerWorldPosition;
                // Taking the highest of the centre and the two axis midpoints keeps the dot above
                // the ground on slopes.
                dot.position.y = Mathf.Max(leftRightHeight, frontBehindHeight, centerWorldPosition.y);

                dot.rotation = Quaternion.identity;
                // Tilts by the left-right slope around forward, then by the front-back slope
                // around left, each over the full sampled span. It then yaws by 90 degrees minus
                // the angle to lie along the circle; e.g. the dot at angle 0 gets 90 degrees.
                dot.rotation *= Quaternion.AngleAxis(-Mathf.Atan2(leftRightDifference, _dotOrientationSampleDistance * 2) * Mathf.Rad2Deg, Vector3.forward);
                dot.rotation *= Quaternion.AngleAxis(Mathf.Atan2(frontBehindDifference, _dotOrientationSampleDistance * 2) * Mathf.Rad2Deg, Vector3.left);
                dot.rotation *= Quaternion.AngleAxis((-currentAngle + Mathf.PI * 0.5f) * Mathf.Rad2Deg, Vector3.up);
                dotList.Add(dot);
            }

        }

        // A throwaway instance supplies the material to copy; every dot then uses this single
        // copy, so one SetColor call recolours the whole ring.
        GameObject sampleMaterialContainer = (GameObject)Instantiate(_dotPrefab);
        _sharedMaterial = new Material(sampleMaterialContainer.GetComponentInChildren<Renderer>().material);
        Destroy(sampleMaterialContainer);

        foreach (RangeDot dot in dotList)
        {
            GameObject instance = (GameObject)Instantiate(_dotPrefab);
            instance.transform.parent = _container.transform;
            // Raised 0.3 above the computed height and marked static.
            instance.transform.position = dot.position + Vector3.up * 0.3f;
            instance.transform.rotation = dot.rotation;
            instance.isStatic = true;

            instance.GetComponentInChildren<Renderer>().material = _sharedMaterial;
        }

        // The ring starts at the resting color.
        SetColor(0.0f);
    }

    void Update()
    {
        // A pause freezes the blink where it is.
        if (_blinking && !InGameScene.Paused)
        {
            // Time is scaled by the inverse duration, so it runs from 0 to 1 over the blink, and
            // the curve is sampled back in its own time.
            _blinkingTime += Time.deltaTime * _blinkingInverseDuration;

            // Example with a curve ending at 2 s: after 0.5 s the progress is 0.25 and the curve
            // is read at 0.5 s. At progress 1 the value is clamped and the blink stops on the
            // curve's final value.
            if (_blinkingTime >= 1.0f)
            {
                _blinkingTime = 1.0f;
                _blinking = false;
            }

            float ratio = _blinkingCurve.Evaluate(_blinkingTime * _blinkingDuration);
            SetColor(ratio);
        }
    }

    private void SetColor(float ratio)
    {
        // Ratio 0 gives the resting color and 1 the peak color, written to the shader's _TintColor
        // property.
        _sharedMaterial.SetColor("_TintColor", Color.Lerp(_unblinkingColor, _maxblinkingColor, ratio));
    }
    public void BlinkFeedback()
    {
        // Without a prefab or a terrain Start never created the shared material, so SetColor would
        // fail here.
        if (_dotPrefab == null || _sharedMaterial == null)
        {
            Debug.LogError("No Dot, Unable to blink!");
            return;
        }

        // We pass the camp's material to a blinking state
        _blinking = true;
        // Calling again restarts a running blink from the beginning.
        _blinkingTime = 0;
    }
}
