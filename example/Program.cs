using UnityEngine;
using System;

/// <summary>
/// The start. `[mission] [difficulty] [seed] [seconds] [--no-defence]` builds the in-game scene and
/// plays it frame by frame until the mission's final events or the time limit, printing the game's
/// events as they happen, then a summary; with standard input redirected, it plays the taps, slides
/// and clicks read there (InGameCommands). `menu` hands over to the menu scene's console.
/// </summary>
public static class Program
{
  // Game seconds played after a victory, for the end of mission to show.
  private const float SecondsAfterVictory = 3f;

  public static int Main(string[] args)
  {
    if (args.Length > 0 && args[0] == "menu")
    {
      MenuMode.Run(Console.In, Console.Out);
      return 0;
    }

    InGameSceneBuilder builder = new InGameSceneBuilder();
    float seconds = 300f;
    int position = 0;
    foreach (string arg in args)
    {
      if (arg == "--no-defence")
      {
        builder.AutomaticDefence = false;
        continue;
      }

      bool ok = true;
      switch (position)
      {
        case 0:
          ok = ParseMission(arg, builder);
          break;
        case 1:
          ok = ParseDifficulty(arg, builder);
          break;
        case 2:
          ok = int.TryParse(arg, out builder.Seed);
          break;
        case 3:
          ok = float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) && seconds > 0f;
          break;
        default:
          ok = false;
          break;
      }
      if (!ok)
      {
        Console.Error.WriteLine("Unexpected argument: " + arg);
        Console.Error.WriteLine("Usage: [easy|hard|tuto] [easy|normal|hard] [seed] [seconds] [--no-defence]   or   menu");
        return 1;
      }
      position++;
    }

    Console.WriteLine("Mission " + builder.Mission + ", difficulty " + builder.Difficulty + ", seed " + builder.Seed + ", " + seconds + " s, automatic defence " + (builder.AutomaticDefence ? "on" : "off"));
    builder.Build();
    InGameCommands commands = Console.IsInputRedirected ? new InGameCommands(builder, Console.In, Console.Out) : null;

    float victoryTime = -1f;
    while (Time.time < seconds)
    {
      if (commands != null) commands.BeforeFrame();
      Host.Frame();
      builder.LogFrame();
      if (commands != null) commands.AfterFrame();

      if (builder.MissionReallyFinished) break;
      if (builder.MissionFinished && builder.Victory)
      {
        if (victoryTime < 0f) victoryTime = Time.time;
        if (Time.time - victoryTime >= SecondsAfterVictory) break;
      }
    }

    if (!builder.MissionFinished) builder.Log("time limit reached");
    builder.Summary();
    builder.Teardown();
    return 0;
  }

  private static bool ParseMission(string arg, InGameSceneBuilder builder)
  {
    switch (arg)
    {
      case "easy":
        builder.Mission = WaveManager.EMission.E_MISSION_EASY;
        return true;
      case "hard":
        builder.Mission = WaveManager.EMission.E_MISSION_HARD;
        return true;
      case "tuto":
        builder.Mission = WaveManager.EMission.E_MISSION_TUTO;
        return true;
    }
    return false;
  }

  private static bool ParseDifficulty(string arg, InGameSceneBuilder builder)
  {
    switch (arg)
    {
      case "easy":
        builder.Difficulty = (int)WaveManager.EDifficulty.E_DIFFICULTY_EASY;
        return true;
      case "normal":
        builder.Difficulty = (int)WaveManager.EDifficulty.E_DIFFICULTY_NORMAL;
        return true;
      case "hard":
        builder.Difficulty = (int)WaveManager.EDifficulty.E_DIFFICULTY_HARD;
        return true;
    }
    return false;
  }
}
