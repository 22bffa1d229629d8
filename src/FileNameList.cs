using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A data asset listing asset paths (Waves/WavePatterns/WavePatternList lists every wave pattern).
/// </summary>
public class FileNameList : ScriptableObject
{
  public List<string> fileNameList = new List<string>();
}
