/*
 * Exercises the selected power card in the in-game scene through synthetic touches, direct
 * PowerController calls and the static launch and hit actions, checking results against the Output
 * lines in _output. Build makes a scene with the automatic defence off, so the only shots are the
 * test's own until a test enables it, and runs one frame. AliveEnemies keeps the living characters
 * among the wave manager's active enemies. ScreenPosition and HutDistance tell a test where to
 * touch an enemy and how near it is to the hut. Tests that add static action handlers remove them
 * in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Powers in the in-game scene: local shots with their cooldown, the double slide down that makes it
/// rain, and the automatic defence.
/// </summary>
public class PowerTests : IDisposable
{
  private InGameSceneBuilder _scene;
  private List<string> _output = new List<string>();

  private void Build()
  {
    _scene = new InGameSceneBuilder();
    _scene.AutomaticDefence = false;
    _scene.Output = _output.Add;
    _scene.Build();
    // The deck makes its cards' controllers in its Start, on the first frame.
    Host.Frame();
  }

  public void Dispose()
  {
    Host.Reset();
  }

  private List<Character> AliveEnemies()
  {
    List<Character> enemies = new List<Character>();
    foreach (GameObject enemy in _scene.Waves.ActiveEnnemies)
    {
      Character character = enemy.GetComponent<Character>();
      if (character.IsAlive)
      {
        enemies.Add(character);
      }
    }
    return enemies;
  }

  private Vector2 ScreenPosition(Character enemy)
  {
    // Aims at position plus PowerProjectileOffset, the point the defence test expects projectiles
    // to hit.
    Vector3 screen = _scene.Camera.WorldToScreenPoint(enemy.transform.position + enemy.PowerProjectileOffset);
    return new Vector2(screen.x, screen.y);
  }

  private float HutDistance(Character enemy)
  {
    // Squared distance is enough for comparing distances.
    return (enemy.transform.position - _scene.Hut.transform.position).sqrMagnitude;
  }

  private static Touch Finger(int id, float x, float y, TouchPhase phase)
  {
    return new Touch(id, new Vector2(x, y), phase);
  }

  /// <summary>
  /// Two fingers 100 px apart slide from startY to endY in four steps, then lift.
  /// </summary>
  private void DoubleSlide(float startY, float endY)
  {
    Input.SetTouches(Finger(0, 300, startY, TouchPhase.Began), Finger(1, 400, startY, TouchPhase.Began));
    Host.Frame();
    for (int step = 1; step <= 4; ++step)
    {
      // For 600 to 300 the fingers pass y 525, 450, 375 and 300, one frame each.
      float y = startY + (endY - startY) * step / 4f;
      Input.SetTouches(Finger(0, 300, y, TouchPhase.Moved), Finger(1, 400, y, TouchPhase.Moved));
      Host.Frame();
    }
    Input.SetTouches(Finger(0, 300, endY, TouchPhase.Ended), Finger(1, 400, endY, TouchPhase.Ended));
    Host.Frame();
    // Clears the touches so no finger carries into later frames.
    Input.SetTouches();
  }

  [Fact]
  public void ALocalShotAtTheTouchedEnemyKillsItAndReportsTheKill()
  {
    Build();
    PowerController power = _scene.Deck.GetSelectedPower();
    // Waits until an enemy is out and the local cooldown is over, so the tap below is accepted.
    Assert.True(Host.RunUntil(delegate() { return AliveEnemies().Count > 0 && power.IsCooldownOver(PowerController.EPowerType.E_LOCAL); }, 30f));
    Character enemy = AliveEnemies()[0];
    // One hit point makes the first hit a kill.
    enemy.hitPointProperties.hitPoint = 1;

    // The tap fires the shot at the enemy under the cursor and restarts the local cooldown.
    Vector2 touch = ScreenPosition(enemy);
    Input.SetTouches(Finger(0, touch.x, touch.y, TouchPhase.Began));
    Host.Frame();
    Input.SetTouches();
    Assert.Same(enemy, InGameCursor.Instance.ClosestHittable);
    Assert.False(power.IsCooldownOver(PowerController.EPowerType.E_LOCAL));

    // A second projectile, as the automatic defence fires, reaches the enemy dead: no second kill.
    Assert.True(power.StartPowerEffect(enemy.transform, PowerController.EPowerType.E_LOCAL));
    Assert.True(Host.RunUntil(delegate() { return !enemy.IsAlive; }, 5f));
    Host.Run(0.5f);
    Assert.Contains(_output, line => line.Contains("power launched: FIRE CLUB"));
    Assert.Single(_output, line => line.Contains("power hit: FIRE CLUB, damage 40"));
    Assert.Single(_output, line => line.Contains("power kill: " + enemy.characterType + " by FIRE CLUB (E_LOCAL)"));
  }

  [Fact]
  public void TheRunPlaysTheTapsAndClicksOfItsInputAtTheirTimeAndSkipsTheOthers()
  {
    Build();
    StringWriter printed = new StringWriter();
    // The script holds a valid tap at 3 s, a line without seconds, a tap on an unknown name at 3.5
    // s and a click at 4 s. The loop below runs until 4.5 s so all of them come due.
    InGameCommands commands = new InGameCommands(_scene, new StringReader("3 tap E_BASIC_FIGHTER#1\nnot a command\n3.5 tap Nobody\n4 PauseButton OnClick\n"), printed);
    while (Time.time < 4.5f)
    {
      commands.BeforeFrame();
      Host.Frame();
      commands.AfterFrame();
    }

    int tap = _output.FindIndex(line => line.Contains("> 3 tap E_BASIC_FIGHTER#1"));
    Assert.True(tap >= 0);
    // The echoed command line is directly followed by the launch it caused.
    Assert.Contains("power launched: FIRE CLUB", _output[tap + 1]);
    Assert.Contains(_output, line => line.Contains("> 4 PauseButton OnClick"));
    Assert.True(_scene.Flow.Paused);
    // Messages for skipped lines are printed before the first screen marker. If that marker were
    // missing, IndexOf would give -1 and Substring would throw.
    Assert.Equal("skipped \"not a command\" (expected: <seconds> <command>)" + Environment.NewLine
      + "  (no enemy or object named Nobody)" + Environment.NewLine, printed.ToString().Substring(0, printed.ToString().IndexOf("[screen")));
    Assert.Contains("[screen PausePanel]", printed.ToString());
  }

  [Fact]
  public void ALocalShotIsRefusedWhileItsCooldownRuns()
  {
    Build();
    PowerController power = _scene.Deck.GetSelectedPower();
    Vector2 middle = new Vector2(_scene.Camera.pixelWidth / 2f, _scene.Camera.pixelHeight / 2f);

    // Every cooldown starts with the card: 1 s for a club.
    Assert.False(power.Start(PowerController.EPowerType.E_LOCAL, middle));
    // Accepted at 1.05 s and refused at once after. Still refused at 1.95 s, then accepted at 2.1
    // s, 1.05 s after the last shot.
    Host.Run(1.05f);
    Assert.True(power.Start(PowerController.EPowerType.E_LOCAL, middle));
    Assert.False(power.Start(PowerController.EPowerType.E_LOCAL, middle));
    Host.Run(0.9f);
    Assert.False(power.Start(PowerController.EPowerType.E_LOCAL, middle));
    Host.Run(0.15f);
    Assert.True(power.Start(PowerController.EPowerType.E_LOCAL, middle));
  }

  [Fact]
  public void ADoubleSlideDownRainsOnTheEnemiesInItsAreaAndRestartsTheCooldownWhenTheRainEnds()
  {
    Build();
    PowerController power = _scene.Deck.GetSelectedPower();
    // The rain falls on the cells within 6 of the cell in the middle of the screen.
    Host.Set(_scene.SlideGesture, "_radius", 6f);
    // Waits up to 60 s for an enemy within 5 of the centre cell, inside the radius of 6.
    Vector3 center = _scene.Grid.GetClosestCellToCenterScreen(Vector2.zero).transform.position;
    Assert.True(Host.RunUntil(delegate()
    {
      return AliveEnemies().Exists(delegate(Character enemy) { return Vector3.Distance(enemy.transform.position, center) < 5f; });
    }, 60f));

    List<Vector3> hits = new List<Vector3>();
    Action<GameObject, PowerCard> onHit = delegate(GameObject explosion, PowerCard card) { hits.Add(explosion.transform.position); };
    PowerController.OnPowerHitAction += onHit;
    try
    {
      // A slide from 600 down to 300 is long enough and goes down, so the rain starts.
      DoubleSlide(600, 300);
      Assert.True(_scene.Rain.Launching);
      // A request while it rains changes nothing of the rain.
      _scene.Rain.MakeRainFall(power, 6f, _scene.Grid.GetClosestCellToCenterScreen(Vector2.zero), 30f, 60, PowerController.EPowerType.E_AREA);
      Assert.True(Host.RunUntil(delegate() { return !_scene.Rain.Launching; }, 10f));
      // The global cooldown (the card's, 1 s) starts again when the rain ends.
      Assert.False(power.IsCooldownOver(PowerController.EPowerType.E_GLOBAL));
      Host.Run(2f);
      Assert.True(power.IsCooldownOver(PowerController.EPowerType.E_GLOBAL));
    }
    finally
    {
      PowerController.OnPowerHitAction -= onHit;
    }

    Assert.NotEmpty(hits);
    foreach (Vector3 hit in hits)
    {
      // Hits are compared on the ground plane, so the height of an explosion does not count toward
      // the 6.
      Assert.InRange(Vector3.Distance(hit, new Vector3(center.x, 0, center.z)), 0f, 6f);
    }
    Assert.Contains(_output, line => line.Contains("power kill: ") && line.Contains("(E_GLOBAL)"));
    Assert.Contains(_output, line => line.Contains("rain ended (E_GLOBAL)"));
  }

  [Theory]
  [InlineData(300f, 500f)]
  [InlineData(500f, 470f)]
  public void ADoubleSlideThatGoesUpOrIsTooShortIsRefused(float startY, float endY)
  {
    Build();
    PowerController power = _scene.Deck.GetSelectedPower();
    // Waits out the 1 s cooldown, so the refusal comes from the gesture itself.
    Host.Run(1.05f);

    DoubleSlide(startY, endY);
    Host.Frame();
    Assert.False(_scene.Rain.Launching);
    // The first case goes up the screen, and the second moves only 30 px. Neither starts rain, and
    // the global cooldown is left over.
    Assert.True(power.IsCooldownOver(PowerController.EPowerType.E_GLOBAL));
  }

  [Fact]
  public void AutomaticDefenceShootsTheLivingEnemyNearestTheHut()
  {
    // The defence starts once the enemies stand at different distances from the hut.
    Build();
    Assert.True(Host.RunUntil(delegate()
    {
      List<Character> alive = AliveEnemies();
      // Unequal first and last distances keep the nearest enemy from tying with all the others.
      return alive.Count >= 2 && HutDistance(alive[0]) != HutDistance(alive[alive.Count - 1]);
    }, 60f));
    _scene.Defence.enabled = true;

    Character expected = null;
    GameObject projectile = null;
    Action<GameObject, PowerCard> onLaunch = delegate(GameObject go, PowerCard card)
    {
      // Only the first launch is tracked. The expected target is the enemy nearest the hut at that
      // moment.
      if (projectile != null)
      {
        return;
      }
      projectile = go;
      float nearest = float.PositiveInfinity;
      foreach (Character enemy in AliveEnemies())
      {
        float distance = HutDistance(enemy);
        if (distance < nearest)
        {
          nearest = distance;
          expected = enemy;
        }
      }
    };
    Vector3 hitPosition = Vector3.zero;
    Action<GameObject, PowerCard> onHit = delegate(GameObject go, PowerCard card)
    {
      // Zero marks "no hit yet", so only the first hit of that projectile is kept.
      if (go == projectile && hitPosition == Vector3.zero)
      {
        hitPosition = go.transform.position;
      }
    };
    PowerController.OnPowerLaunchAction += onLaunch;
    PowerController.OnPowerHitAction += onHit;
    try
    {
      Assert.True(Host.RunUntil(delegate() { return hitPosition != Vector3.zero; }, 10f));
    }
    finally
    {
      PowerController.OnPowerLaunchAction -= onLaunch;
      PowerController.OnPowerHitAction -= onHit;
    }
    Assert.True(AliveEnemies().Count >= 1);
    // The hit lands exactly on the aim point of the nearest enemy.
    Assert.Equal(expected.transform.position + expected.PowerProjectileOffset, hitPosition);
  }

  [Fact]
  public void ASpentCardLeavesTheDeckForTheNextOneAndALongerPowerTokenDelaysIt()
  {
    _scene = new InGameSceneBuilder();
    _scene.AutomaticDefence = false;
    _scene.CommonCardDuration = 3f;
    _scene.Output = _output.Add;
    _scene.Build();
    Host.Frame();
    PowerController fire = _scene.Deck.GetSelectedPower();
    Assert.Equal(PowerCard.EEffectType.FIRE, fire.EffectType);

    // The 2 s block stretches the 3 s card to 5 s: still fire at 4.9 s, ice at 5.1 s, and the fire
    // card has left the deck.
    _scene.LongerPowerTokens.BlockPowerTimer(2f);
    Host.Run(4.9f);
    Assert.Same(fire, _scene.Deck.GetSelectedPower());
    Host.Run(0.2f);
    Assert.Equal(PowerCard.EEffectType.ICE, _scene.Deck.GetSelectedPower().EffectType);
    Assert.DoesNotContain(fire.Card, _scene.Deck.PowerCards);
  }
}
