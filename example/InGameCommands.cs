using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The in-game mode's player when standard input is redirected: lines "&lt;seconds&gt; &lt;command&gt;",
/// read before the first frame and each played at the first frame whose game time reaches it.
/// "tap &lt;name&gt;" touches the screen where the named enemy or object stands for one frame, then
/// lifts; "slide &lt;name&gt;" slides two fingers down across that point; anything else is a click
/// sent as the menu mode sends it, after which the HUD panels and popups shown are printed, with the
/// camera's field of view and the ground point at the centre of its view once the camera stands
/// still, or the menu's screen as the menu mode prints it once the menu is loaded (the commands and
/// the game's events go to the scene's log, the rest to the output).
/// </summary>
public class InGameCommands
{
  // A slide: two fingers this far apart travel this far down, over this many frames.
  private const float FingersApart = 100f;
  private const float SlideLength = 300f;
  private const int SlideSteps = 4;

  private InGameSceneBuilder _builder;
  private TextWriter _output;
  private List<string> _lines = new List<string>();
  private List<float> _times = new List<float>();
  private int _next;
  // The touches of the coming frames, one array a frame.
  private Queue<Touch[]> _touches = new Queue<Touch[]>();
  private bool _printAfterFrame;
  private string _level;
  private WaveManager _waves;
  private Vector3 _lastCentre;
  private int _menuFrames;

  public InGameCommands(InGameSceneBuilder builder, TextReader input, TextWriter output)
  {
    _builder = builder;
    _output = output;
    _level = Application.loadedLevelName;
    _waves = builder.Waves;
    string line;
    while ((line = input.ReadLine()) != null)
    {
      line = line.Trim();
      if (line.Length == 0 || line.StartsWith("#"))
      {
        continue;
      }
      string[] parts = line.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
      float seconds;
      if (parts.Length < 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
      {
        _output.WriteLine("skipped \"" + line + "\" (expected: <seconds> <command>)");
        continue;
      }
      _lines.Add(line);
      _times.Add(seconds);
    }
  }

  /// <summary>
  /// Plays the commands whose time has come (once the touches of the last gesture are done), then
  /// sets this frame's touches.
  /// </summary>
  public void BeforeFrame()
  {
    while (_next < _lines.Count && _touches.Count == 0 && _times[_next] <= Time.time)
    {
      Play(_lines[_next]);
      _next++;
    }
    Input.SetTouches(_touches.Count > 0 ? _touches.Dequeue() : new Touch[0]);
  }

  /// <summary>
  /// Prints the level when another was loaded, and the screen after a click.
  /// </summary>
  public void AfterFrame()
  {
    if (Application.loadedLevelName != _level || _builder.Waves != _waves)
    {
      _level = Application.loadedLevelName;
      _waves = _builder.Waves;
      _builder.Log("level loaded: " + _level);
    }
    CameraController cameraController = CavemenSingleton.CameraControllerInstance;
    if (_printAfterFrame && _level == MenuSceneBuilder.LevelName)
    {
      // As the menu mode, once its panels have switched.
      if (++_menuFrames < MenuMode.FramesPerCommand) return;
      _menuFrames = 0;
      _printAfterFrame = false;
      MenuMode.Print(_builder.MainMenu.Screens, _output);
    }
    else if (_printAfterFrame && cameraController != null)
    {
      // A camera that travels (the bunker button) is printed where it stops.
      Vector3 centre = cameraController.GetGroundPointInView();
      bool still = centre == _lastCentre;
      _lastCentre = centre;
      if (!still) return;
      _printAfterFrame = false;
      HUDInGameBFFControl hud = _builder.Hud;
      MenuMode.Print(new UIPanel[] { hud.permanentPanel, hud.bannerTop, hud.pausePanel, hud.weaponPanel, hud.upgradePanel, hud.airSupportPanel, hud.resultScreenPanel }, _output);
      _output.WriteLine("camera: field of view " + cameraController.camera.fieldOfView + ", centre of view " + centre);
    }
  }

  private void Play(string line)
  {
    _builder.Log("> " + line);
    string[] parts = line.Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts[1] != "tap" && parts[1] != "slide")
    {
      MenuMode.Send(line.Substring(parts[0].Length).Trim(), _output);
      _printAfterFrame = true;
      return;
    }

    Vector2 point;
    if (parts.Length < 3)
    {
      _output.WriteLine("  (expected: <seconds> " + parts[1] + " <name>)");
      return;
    }
    if (!ScreenPoint(parts[2], out point))
    {
      _output.WriteLine("  (no enemy or object named " + parts[2] + ")");
      return;
    }
    if (parts[1] == "tap")
    {
      _touches.Enqueue(new Touch[] { new Touch(0, point, TouchPhase.Began) });
      _touches.Enqueue(new Touch[] { new Touch(0, point, TouchPhase.Ended) });
      return;
    }
    Vector2 left = point + new Vector2(-FingersApart / 2f, SlideLength / 2f);
    Vector2 right = point + new Vector2(FingersApart / 2f, SlideLength / 2f);
    _touches.Enqueue(new Touch[] { new Touch(0, left, TouchPhase.Began), new Touch(1, right, TouchPhase.Began) });
    for (int step = 1; step <= SlideSteps; ++step)
    {
      Vector2 down = new Vector2(0f, -SlideLength * step / SlideSteps);
      _touches.Enqueue(new Touch[] { new Touch(0, left + down, TouchPhase.Moved), new Touch(1, right + down, TouchPhase.Moved) });
    }
    Vector2 end = new Vector2(0f, -SlideLength);
    _touches.Enqueue(new Touch[] { new Touch(0, left + end, TouchPhase.Ended), new Touch(1, right + end, TouchPhase.Ended) });
  }

  /// <summary>
  /// Where the named enemy (at the height a shot aims at) or object stands on the screen, through
  /// the scene camera.
  /// </summary>
  private bool ScreenPoint(string name, out Vector2 point)
  {
    point = Vector2.zero;
    Character enemy = _builder.EnemyNamed(name);
    GameObject found = enemy != null ? enemy.gameObject : GameObject.Find(name);
    if (found == null)
    {
      return false;
    }
    Vector3 world = found.transform.position + (enemy != null ? enemy.PowerProjectileOffset : Vector3.zero);
    Vector3 screen = _builder.Camera.WorldToScreenPoint(world);
    point = new Vector2(screen.x, screen.y);
    return true;
  }
}
