/*
 * Picks one of six facings for a flat character quad from a movement direction and applies it to
 * the quad. Only two textures exist: the top-left one serves Top and TopLeft as is and TopRight
 * mirrored in X, and the bottom-right one serves Bottom and BottomRight as is and BottomLeft
 * mirrored. Initialization builds that table and turns each texture's pixel resolution into a
 * local scale. Applying a facing sets the texture, the X texture scale and the quad's scale
 * together, and SetOrientation skips the work when the new facing shares its settings object with
 * the current one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CharacterOrientation : MonoBehaviour
{
    public enum Orientation
    {
        TopLeft = 0,
        Top,
        TopRight,
        BottomLeft,
        Bottom,
        BottomRight
    }

    /// <summary>
    /// Entries are shared between facings, so reference equality tells whether a change needs
    /// applying.
    /// </summary>
    public class OrientationSettings
    {
        public Texture  TextToUse;
        public bool     InverseX;
        public OrientationSettings( Texture textToUse, bool inverseX)
        {
            TextToUse   = textToUse;
            InverseX    = inverseX;
        }
    }

    private Dictionary<Orientation, OrientationSettings> _orientationSettings = new Dictionary<Orientation, OrientationSettings>();

    [SerializeField]
    private Texture _textureBottomRight;
    [SerializeField]
    private Texture _textureTopLeft;

    /// <summary>
    /// Pixels per world unit: a 300 by 450 texture becomes a quad of 2 by 3.
    /// </summary>
    private static float _pixelScaleRatio           = 150.0f;

    [SerializeField]
    private Vector2 _textureBottomRightResolution   = Vector2.one;
    [SerializeField]
    private Vector2 _textureTopLeftResolution       = Vector2.one;

    private Vector3 _bottomRightTextureScale        = Vector3.one;
    private Vector3 _topLeftTextureScale            = Vector3.one;

    private OrientationSettings _currentOrientationSettings;

    [SerializeField]
    private MeshRenderer _characterRenderer;

    private void SetOrientationSettings( Material mat ,OrientationSettings newOrientationSettings)
    {
        mat.SetTexture( "_MainTex", newOrientationSettings.TextToUse);
        // The quad's scale is chosen by which texture is being applied, so each texture keeps its
        // own aspect.
        Vector3 textureScale                                = newOrientationSettings.TextToUse == _textureBottomRight ? _bottomRightTextureScale : _topLeftTextureScale;
        _characterRenderer.transform.localScale             = textureScale;
        // Mirrored facings negate the X texture scale instead of using another texture.
        Vector2 textureScaleVector                          = newOrientationSettings.InverseX ? new Vector2( -1, 1) : Vector2.one;
        mat.SetTextureScale( "_MainTex", textureScaleVector);
        _currentOrientationSettings                         = newOrientationSettings;
    }

    void Awake()
    {
        Initialization();
    }

    void Initialization()
    {
        // Clearing first keeps Add from throwing on a duplicate key if this runs again.
        _orientationSettings.Clear();
        OrientationSettings topLeftSettings     = new OrientationSettings( _textureTopLeft, false);
        OrientationSettings topRightSettings    = new OrientationSettings( _textureTopLeft, true);
        OrientationSettings bottomLeftSettings  = new OrientationSettings( _textureBottomRight, true);
        OrientationSettings bottomRightSettings = new OrientationSettings( _textureBottomRight, false);
        _orientationSettings.Add( Orientation.TopLeft, topLeftSettings);
        _orientationSettings.Add( Orientation.Top, topLeftSettings);
        _orientationSettings.Add( Orientation.TopRight, topRightSettings);
        _orientationSettings.Add( Orientation.BottomLeft, bottomLeftSettings);
        _orientationSettings.Add( Orientation.Bottom, bottomRightSettings);
        _orientationSettings.Add( Orientation.BottomRight, bottomRightSettings);

        // The starting facing is BottomRight, matching the scale applied at the end of this
        // method.
        _currentOrientationSettings             = bottomRightSettings;

        _bottomRightTextureScale                = _characterRenderer.transform.localScale;
        float pixelToWorldUnitSCale             = 1.0f / _pixelScaleRatio;
        _bottomRightTextureScale.x              = _textureBottomRightResolution.x * pixelToWorldUnitSCale;
        _bottomRightTextureScale.y              = _textureBottomRightResolution.y * pixelToWorldUnitSCale;
        _bottomRightTextureScale.z              = 1.0f;

        _topLeftTextureScale.x                  = _textureTopLeftResolution.x * pixelToWorldUnitSCale;
        _topLeftTextureScale.y                  = _textureTopLeftResolution.y * pixelToWorldUnitSCale;
        _topLeftTextureScale.z                  = 1.0f;

        _characterRenderer.transform.localScale = _bottomRightTextureScale;
    }

    public void SetOrientationFromGridCell( GridCell from, GridCell to)
    {
        SetOrientationFromPosition( from.transform.position, to.transform.position);
    }

    public void SetOrientationFromPosition( Vector3 positionFrom, Vector3 positionTo)
    {
        // A move toward negative Z counts as top, and a move toward negative X counts as right.
        Vector3 referenceVector = -Vector3.forward;
        Vector3 xAxisVector     = -Vector3.right;
        Vector3 dirVector       = positionTo - positionFrom;
        // The Y part stays in the normalization, so a climbing move shrinks both dot products. A
        // zero move normalizes to zero and ends as Bottom.
        dirVector.Normalize();

        float yAxisDot          = Vector3.Dot( dirVector, referenceVector);
        float xAxisDot          = Vector3.Dot( dirVector, xAxisVector);

        const float epsilon    = 0.01f;

        // A direction with almost no X component faces straight up or down.
        if( Mathf.Abs( xAxisDot) < epsilon  )
        {
            if( yAxisDot > 0.0f )
            {
                SetOrientation( Orientation.Top);
            }
            else
            {
                SetOrientation( Orientation.Bottom);
            }
        }
        else if( yAxisDot > 0 )
        {
            // Moving from the origin to (-1, 0, -1) gives both dot products of about 0.707, so the
            // facing is TopRight.
            if( xAxisDot > 0 )
            {
                SetOrientation( Orientation.TopRight);
            }
            else
            {
                SetOrientation( Orientation.TopLeft);
            }
        }
        else
        {
            if( xAxisDot > 0 )
            {
                SetOrientation( Orientation.BottomRight);
            }
            else
            {
                SetOrientation( Orientation.BottomLeft);
            }
        }
    }

    /// <summary>
    /// Lets another material take the current facing's texture and X scale; it also resets the
    /// quad's scale.
    /// </summary>
    public void SetCurrentOrientationToMaterial( Material mat)
    {
       SetOrientationSettings( mat, _currentOrientationSettings);
    }

    private void SetOrientation( Orientation orientation)
    {
        // All six facings are added in Initialization, so the lookup finds an entry once Awake has
        // run.
        OrientationSettings newOrientationSettings    = _orientationSettings[ orientation];

        if( newOrientationSettings == null || newOrientationSettings == _currentOrientationSettings ) {return;}

        // Renderer.material gives this renderer its own material instance before it is changed.
        SetOrientationSettings( _characterRenderer.material, newOrientationSettings);
    }
}
