using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A data asset: the waves of one pattern, in launch order.
/// </summary>
public class WavePattern : ScriptableObject
{
  public List<WaveConstructor> waveList = new List<WaveConstructor>();
}
