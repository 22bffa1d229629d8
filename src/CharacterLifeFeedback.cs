using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks a texture from the current life ratio; the two lists are matched by index.
/// </summary>
public class CharacterLifeFeedback : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer            _renderer;
    private Material                _material;

    [SerializeField]
    private List<float>             _lifeRatioList;
    [SerializeField]
    private List<Texture>           _textureList;

    private void RetrieveMaterial()
    {
        if( _renderer == null ) 
        { 
            return;
        }
        _material                   = _renderer.material;
    }

    private void ChangeTexture( int index)
    {
        Texture textureToChange     = _textureList[ index];
        if( _material != null ) { _material.SetTexture( "_MainTex", textureToChange); }
    }

    void Awake()
    {
        RetrieveMaterial();
    }

    public void LifeHasChanged( float LifeRatio)
    {
        // Thresholds must be in ascending order: the first one at or above the ratio wins. With
        // thresholds 0.3, 0.6 and 1, a ratio of 0.5 picks index 1. A ratio above them all takes
        // the last one.
        int index                   = _lifeRatioList.FindIndex(( x) => { return LifeRatio <= x; } );
        if( index < 0 ) { index = _lifeRatioList.Count - 1; }
        ChangeTexture( index);
    }
}
