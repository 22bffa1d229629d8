using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The example's menu mode: builds the menu scene, then reads lines "&lt;object name&gt; &lt;message&gt;
/// [argument]" and sends each as NGUI would (a slider given a value takes it and sends its change
/// message; anything else gets the message by name, so a button's OnClick reaches its UIButtonMessage),
/// runs a few frames and prints the screen shown, with the texts of its labels, and the open popups.
/// </summary>
public class MenuMode
{
  public const int FramesPerCommand = 25;

  public static void Run(TextReader input, TextWriter output)
  {
    AddSampleRankings();
    MenuSceneBuilder menu = new MenuSceneBuilder();
    menu.Build();
    Host.Run(FramesPerCommand * Time.deltaTime);
    Print(menu.Screens, output);

    string line;
    while ((line = input.ReadLine()) != null)
    {
      line = line.Trim();
      if (line.Length == 0 || line.StartsWith("#"))
      {
        continue;
      }
      output.WriteLine("> " + line);
      Send(line, output);
      Host.Run(FramesPerCommand * Time.deltaTime);
      Print(menu.Screens, output);
    }
    Host.Reset();
  }

  /// <summary>
  /// Rows for the leaderboard stand-in: 25 players on the easy board, 8 on the medium one, none on the hard one.
  /// </summary>
  private static void AddSampleRankings()
  {
    for (int i = 1; i <= 25; i++)
    {
      UserGameCenter.Instance.AddRow((int)ELeaderboardsCW.E_LEADERBOARD_SURVIVAL_EASY, new RankingRow("Caveman" + i.ToString("00"), i, (30000 - i * 900).ToString()));
    }
    for (int i = 1; i <= 8; i++)
    {
      UserGameCenter.Instance.AddRow((int)ELeaderboardsCW.E_LEADERBOARD_SURVIVAL_MEDIUM, new RankingRow("Hunter" + i.ToString("00"), i, (20000 - i * 1500).ToString()));
    }
  }

  public static void Send(string line, TextWriter output)
  {
    string[] parts = line.Split(new char[] { ' ', '\t' }, 3, System.StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length < 2)
    {
      output.WriteLine("  (expected: <object name> <message> [argument])");
      return;
    }
    GameObject target = GameObject.Find(parts[0]);
    if (target == null)
    {
      output.WriteLine("  (no visible object named " + parts[0] + ")");
      return;
    }
    if (DisableMenuInput.Instance != null && DisableMenuInput.Instance.InputBlocked)
    {
      output.WriteLine("  (menu input is blocked)");
      return;
    }

    float value = 0f;
    bool hasNumber = parts.Length == 3 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    // A line stands for a mouse click: the button is held while the message is sent.
    Input.SetMouse(Vector3.zero, true);
    UISlider slider = target.GetComponent<UISlider>();
    if (slider != null && hasNumber)
    {
      slider.sliderValue = value;
    }
    else if (hasNumber)
    {
      target.SendMessage(parts[1], value);
    }
    else if (parts.Length == 3)
    {
      target.SendMessage(parts[1], parts[2]);
    }
    else
    {
      target.SendMessage(parts[1]);
    }
    Input.SetMouse(Vector3.zero, false);
  }

  /// <summary>
  /// The screens among these that are shown, with their texts, then the open popups.
  /// </summary>
  public static void Print(IEnumerable<UIPanel> screens, TextWriter output)
  {
    foreach (UIPanel screen in screens)
    {
      if (screen != null && screen.gameObject.activeInHierarchy)
      {
        PrintTexts("screen " + screen.name, screen.gameObject, output);
      }
    }
    foreach (AbstractValbezoPopup popup in NotificationsManager.OpenPopups)
    {
      PrintTexts("popup " + popup.name, popup.gameObject, output);
    }
    GameObject tuto = GameObject.Find("TutoPopup");
    if (tuto != null)
    {
      PrintTexts("tutorial popup", tuto, output);
    }
  }

  /// <summary>
  /// One line per label, or per object holding several labels (a row, an offer); labels of a panel
  /// that is switched off (clipped out of its sliding panel) are not shown.
  /// </summary>
  private static void PrintTexts(string title, GameObject root, TextWriter output)
  {
    output.WriteLine("[" + title + "]");
    Transform group = null;
    string line = null;
    foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
    {
      if (!Shown(root, label.transform))
      {
        continue;
      }
      Transform parent = label.transform.parent;
      if (line != null && parent == group && parent != root.transform)
      {
        if (label.text.Length > 0) line += " | " + label.text;
        continue;
      }
      if (line != null) output.WriteLine(line);
      group = parent;
      line = "  " + (parent == root.transform ? label.name : PathBelow(root, parent)) + ": " + label.text;
    }
    if (line != null) output.WriteLine(line);
    foreach (UISlider slider in root.GetComponentsInChildren<UISlider>())
    {
      output.WriteLine("  " + PathBelow(root, slider.transform) + " = " + slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
    }
  }

  private static bool Shown(GameObject root, Transform t)
  {
    for (Transform current = t; current != null && current != root.transform; current = current.parent)
    {
      UIPanel panel = current.GetComponent<UIPanel>();
      if (panel != null && !panel.enabled)
      {
        return false;
      }
    }
    return true;
  }

  private static string PathBelow(GameObject root, Transform t)
  {
    string path = t.name;
    for (Transform parent = t.parent; parent != null && parent != root.transform; parent = parent.parent)
    {
      path = parent.name + "/" + path;
    }
    return path;
  }
}
