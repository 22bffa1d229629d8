/*
 * Holds the settings of one tutorial popup as plain get/set properties with no logic of their own:
 * display flags, localization keys for its title and description, the names of a character mesh
 * and a popup type, and a list of extra sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class IPopupTuto
{
    private string _name;
    private bool _block;
    private bool _big;
    private bool _isMouse;
    private string _keyLocTitle;
    private string _keyLocDesc;
    private string _characterMesh;
    private string _popupType;

    private List<PopupTutoSprite.SpriteInfo> _additionalSprites;

    /// <summary>
    /// Defaults: big, blocking, not in mouse mode, every string empty and an empty sprite list, so
    /// a popup built without setters has no null members.
    /// </summary>
    public IPopupTuto()
    {
        _big = true;
        _isMouse = false;
        _name = string.Empty;
        _block = true;
        _keyLocTitle = string.Empty;
        _keyLocDesc = string.Empty;
        _characterMesh = string.Empty;
        _popupType = string.Empty;
        // The list is created here so callers can Add sprites without first checking for null.
        _additionalSprites = new List<PopupTutoSprite.SpriteInfo>();
    }


    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public bool Block
    {
        get { return _block; }
        set { _block = value; }
    }

    public bool Big
    {
        get { return _big; }
        set { _big = value; }
    }

    public bool IsMouse
    {
        get { return _isMouse; }
        set { _isMouse = value; }
    }

    public string KeyLocTitle
    {
        get { return _keyLocTitle; }
        set { _keyLocTitle = value; }
    }

    public string KeyLocDesc
    {
        get { return _keyLocDesc; }
        set { _keyLocDesc = value; }
    }

    public string CharacterMesh
    {
        get { return _characterMesh; }
        set { _characterMesh = value; }
    }

    public string PopupType
    {
        get { return _popupType; }
        set { _popupType = value; }
    }

    public List<PopupTutoSprite.SpriteInfo> AdditionalSprites
    {
        get { return _additionalSprites; }
        // The setter stores the given list reference itself, so later changes to that list are
        // seen here, and it may set the list to null.
        set { _additionalSprites = value; }
    }
}
