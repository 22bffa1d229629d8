/*
 * Holds the end-of-game animation names for defeat, victory and the rescue team, each written as
 * one comma-separated string, and draws one name at random after Init has split them into lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class EndGameProperties
{
    [SerializeField]
    private string _defeatAnimationName      = "WC_To_Walk";
    private List<string> _defeatAnimationNamesList = new List<string>();

    [SerializeField]
    private string _victoryAnimationName     = "WC_To_Walk";
    private List<string> _victoryAnimationNamesList  = new List<string>();

    [SerializeField]
    private string _rescueTeamAnimationName  = "Sneeze";
    private List<string> _rescueAnimationNamesList = new List<string>();

    public string DefeatAnimationName
    {
        get
        {
            // Random.Range with ints excludes its maximum, so every listed name can come out;
            // before Init the list is empty and the index is out of range.
            return _defeatAnimationNamesList[ UnityEngine.Random.Range( 0, _defeatAnimationNamesList.Count)];
        }
    }

    public string VictoryAnimationName
    {
        get
        {
            return _victoryAnimationNamesList[ UnityEngine.Random.Range( 0, _victoryAnimationNamesList.Count)];
        }
    }

    public string RescueTeamAnimationName
    {
        get
        {
            return _rescueAnimationNamesList[ UnityEngine.Random.Range( 0, _rescueAnimationNamesList.Count)];
        }
    }

    public void Init()
    {
        // Split keeps spaces, so a name written after ", " starts with a space.
        _defeatAnimationNamesList.AddRange( _defeatAnimationName.Split( ','));
        _victoryAnimationNamesList.AddRange( _victoryAnimationName.Split( ','));
        _rescueAnimationNamesList.AddRange( _rescueTeamAnimationName.Split( ','));
    }
}
