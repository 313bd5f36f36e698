/*
 * Plays the game end to end with xunit facts: the constructor seeds Random with 7 and calls
 * Program.Start before each fact, and parallel runs are disabled because facts share static state
 * such as GameManager.instance and Engine. Facts drive play only through Program.Execute command
 * strings (press, click, move, fire, wait) and single Engine.Frame steps. They then read state
 * back through GameObject.Find by name, child lists and reflection on private fields. Until steps
 * frames up to a frame cap, and StartGame clicks LoadGame and waits long enough for the main game
 * scene to be running.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/jobs.md, then the rules that they rest on: each starts the game as the
/// start does and plays it with the start's commands and the stand-in's frames.
/// </summary>
public class JobTests
{
    public JobTests()
    {
        // Seeding before the start makes the random draws repeat on each run, so the random ship
        // slot, firing intervals and rewards give the same results every time.
        Random.InitState(7);
        Program.Start();
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Each command must make Execute return true; the command text becomes the failure
            // message, so a failing step names its command.
            Assert.True(Program.Execute(command), command);
        }
    }

    /// <summary>Runs frames until the condition holds, for at most the given game time.</summary>
    static void Until(Func<bool> condition, float seconds = 60)
    {
        for (int frame = 0; !condition(); frame++)
        {
            // The condition is checked before each frame, so one that already holds runs no frame;
            // the cap counts 60 frames per game second, so Until(cond, 3) fails after 180 frames.
            Assert.True(frame < seconds * 60, "not reached in time");
            Engine.Frame();
        }
    }

    static void StartGame(params string[] menuCommands)
    {
        Do(menuCommands);
        // The menu commands run first, on the ship choice; the 1.6 seconds cover the start delay,
        // since the start fact sees the menu still at 1.3 seconds and the game scene by 1.45.
        Do("click LoadGame", "wait 1.6");
    }

    static string Scene => SceneManager.GetActiveScene().name;
    static GameManager Manager => GameManager.instance;
    static Health PlayerHealth => GameObject.Find("Player").GetComponent<Health>();
    static AudioSource Music => Manager.GetComponent<AudioSource>();
    static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
    static Slider Bar(string name) => GameObject.Find(name).GetComponent<Slider>();
    /// <summary>
    /// Only children named exactly Player_Projecttile count; enemy shots share the Projectile
    /// parent, as the enemy shot fact asserts, and are left out.
    /// </summary>
    static Transform[] Shots => Children("Projectile").Where(t => t.name == "Player_Projecttile").ToArray();
    static GameObject[] Enemies => Engine.Active<Pathfinder>().Select(p => p.gameObject).ToArray();
    static GameObject Panel => GameObject.Find("BackGroundPanel");

    /// <summary>Active or not.</summary>
    static Transform[] Children(string name)
    {
        Transform parent = GameObject.Find(name).transform;
        // Children are read by index from the transform instead of through
        // GetComponentsInChildren, which in the stub skips inactive objects, so hidden pooled
        // objects are listed too; the parent itself must be active for GameObject.Find.
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToArray();
    }

    /// <summary>An enemy or an enemy shot that touches the beam (radius 4) at that center.</summary>
    static bool InBeam(Collider2D collider, Vector2 center)
    {
        // MoveTowards lands exactly on center only when the distance is at most 4 + radius, so
        // this is a circle overlap test: a collider of radius 0.5 counts when its center is within
        // 4.5 of the beam center.
        return collider.gameObject.layer is Scenes.EnemyLayer or Scenes.EnemyShotLayer
            && Vector2.MoveTowards(collider.transform.position, center, 4 + collider.radius) == center;
    }

    static T Field<T>(object target, string name)
    {
        // GetField returns null for an unknown name, so a misspelt field throws
        // NullReferenceException here, and a field of another type fails the cast.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void ShipChoiceWrapsBothWaysAndShowsEachShip()
    {
        Assert.Equal("HP : 100\nDamage : 10", Text("Info"));
        Assert.Equal("Ship 1", GameObject.Find("Preview").GetComponent<Image>().sprite.name);
        // Pressing A on the first ship wraps to index 3, the random slot, whose stats are shown as
        // question marks.
        Do("press A");
        Assert.Equal(3, Manager.selecteIndex);
        Assert.Equal("HP : ???\nDamage : ???", Text("Info"));
        // While the random slot is selected the preview changes between frames; over 30 frames it
        // must show each of the three ship sprites and no other.
        string[] previews = Enumerable.Range(0, 30).Select(_ => { Engine.Frame(); return GameObject.Find("Preview").GetComponent<Image>().sprite.name; }).Distinct().ToArray();
        Assert.Equal(new[] { "Ship 1", "Ship 2", "Ship 3" }, previews.OrderBy(p => p));
        // D wraps from 3 back to 0, and the right button then moves to index 1, the ship with 150
        // HP and 5 damage.
        Do("press D", "click RightSelecteButton");
        Assert.Equal("HP : 150\nDamage : 5", Text("Info"));
        // Two left clicks from index 1 pass 0 and wrap to 3.
        Do("click LeftSelecteButton", "click LeftSelecteButton");
        Assert.Equal(3, Manager.selecteIndex);
    }

    [Fact]
    public void StartWaitsWithButtonsIgnoredThenLoadsTheGame()
    {
        Do("press D", "click LoadGame");
        // The Select clip is recorded as soon as LoadGame is clicked.
        Assert.Equal("Select", Music.played.Last().name);
        // After LoadGame was clicked, a further D press and a LoadManul click change nothing: the
        // index stays 1 and the menu scene is still active at 1.3 seconds.
        Do("press D", "click LoadManul", "wait 1.3");
        Assert.Equal(("Main Menu", 1), (Scene, Manager.selecteIndex));
        Do("wait 0.15");
        // By 1.45 seconds after the click the game scene runs with its music, and the score starts
        // as nine zeros.
        Assert.Equal(("Main Game Scene", "Game Music", true), (Scene, Music.clip.name, Music.isPlaying));
        Assert.Equal("000000000", Text("Score"));
    }

    [Fact]
    public void RandomSlotDrawsOneOfTheOtherShips()
    {
        StartGame("press A");
        Assert.InRange(Manager.selecteIndex, 0, 2);
        // The random slot resolves to a real ship, and the player's sprite name follows the drawn
        // index.
        Assert.Equal($"Ship {Manager.selecteIndex + 1}", GameObject.Find("Player").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ManualOpensAndGoesBackWithTheMenuMusicRunning()
    {
        Do("click LoadManul");
        Assert.Equal("Manual Scene", Scene);
        Do("click LoadMainMenu");
        // Coming back from the manual must leave the menu music playing.
        Assert.Equal(("Main Menu", "Menu Music", true), (Scene, Music.clip.name, Music.isPlaying));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Do("click QuitGame");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void WindowIsHalfTheDisplay()
    {
        Assert.Equal((960, 540), (Screen.width, Screen.height));
    }

    [Fact]
    public void TheChosenShipIsPlayed()
    {
        // Two D presses from index 0 choose index 2, Ship 3, which has 70 HP, shots of 20 damage
        // and its own power shot image.
        StartGame("press D", "press D");
        GameObject player = GameObject.Find("Player");
        Assert.Equal("Ship 3", player.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal((70, 70), (PlayerHealth.GetHealth(), PlayerHealth.GetMaxHealth()));
        Assert.All(Shots, s => Assert.Equal(("Shot 3", 20), (s.GetComponent<SpriteRenderer>().sprite.name, s.GetComponent<DamageDealer>().GetDamage())));
        Assert.Equal("Power Shot 3", player.GetComponent<Player>().GetPowerUpImage().name);
    }

    [Fact]
    public void PlayerMovesInsideTheViewAndNotWhenDead()
    {
        StartGame();
        Do("move 1 0", "wait 0.5");
        // Half a second of rightward input is expected to bring x to about 2.667 (2.5 + 5/60 * 2),
        // compared to two decimals.
        Assert.Equal(2.5f + 5 / 60f * 2, GameObject.Find("Player").transform.position.x, 2);
        Do("move 1 1", "wait 3");
        // Long moves stop at the limits, (4, 3) at top right and (-4, -6) at bottom left, the
        // bounds the player is kept inside.
        Assert.Equal(new Vector3(4, 3, 0), GameObject.Find("Player").transform.position);
        Do("move -1 -1", "wait 4");
        Assert.Equal(new Vector3(-4, -6, 0), GameObject.Find("Player").transform.position);
        // 100 damage kills the 100 HP first ship, after which movement input leaves the position
        // unchanged.
        PlayerHealth.TakeDamage(100);
        Do("move 1 1", "wait 0.5");
        Assert.Equal(new Vector3(-4, -6, 0), GameObject.Find("Player").transform.position);
    }

    [Fact]
    public void FiringUsesARingOfTwentyShotsHiddenAfterTheirLifetime()
    {
        StartGame();
        // The 20 player shots exist as soon as the game starts, before any firing.
        Assert.Equal(20, Shots.Length);
        Do("fire on", "wait 0.95");
        Transform[] flying = Shots.Where(s => s.gameObject.activeSelf).ToArray();
        // 0.95 seconds of firing gives exactly 5 active shots, all moving straight up at 10, and 5
        // Shoot sounds.
        Assert.Equal(5, flying.Length);
        Assert.All(flying, s => Assert.Equal(new Vector2(0, 10), s.GetComponent<Rigidbody2D>().velocity));
        Assert.Equal(5, Music.played.Count(c => c.name == "Shoot"));
        Do("wait 3.5");
        // After 4.45 seconds of firing, 23 Shoot sounds have played but there are still 20 shot
        // objects, so shots are reused rather than created.
        Assert.Equal((23, 20), (Music.played.Count(c => c.name == "Shoot"), Shots.Length));
        Do("fire off", "wait 2");
        // Two seconds after firing stops, every shot is hidden again once its lifetime has ended.
        Assert.DoesNotContain(Shots, s => s.gameObject.activeSelf);
    }

    [Fact]
    public void EnemyWavesFollowTheirPathsFromThePoolsFirst()
    {
        StartGame();
        Transform spawner = GameObject.Find("EnemySpawner").transform;
        // The spawner starts with 6 children, of which a single enemy named Enemy is in play.
        Assert.Equal(6, spawner.childCount);
        GameObject first = Enemies.Single();
        Assert.Equal("Enemy", first.name);
        Until(() => first.transform.position == new Vector3(-2, 5, 0), 3);
        Until(() => Enemies.Length == 4, 5);
        // With four enemies in play the spawner holds 7 children, one more than at the start.
        Assert.Equal(7, spawner.childCount);
        Until(() => !first.activeSelf, 3);
        // The first enemy is hidden at the end of its path, at (5.5, 4), not destroyed, since the
        // same object can still be read.
        Assert.Equal(new Vector3(5.5f, 4, 0), first.transform.position);
        // Exact position checks mean later enemies must pass exactly through the points (3, 3) and
        // (-2, 5) of their paths.
        Until(() => Enemies.Any(e => e.transform.position == new Vector3(3, 3, 0)), 10);
        Until(() => Enemies.Any(e => e.transform.position == new Vector3(-2, 5, 0)), 10);
    }

    [Fact]
    public void EnemiesShootDownwardAtRandomIntervals()
    {
        StartGame();
        // Single fails unless exactly one enemy is in play at this moment.
        EnemyAttack attack = Enemies.Single().GetComponent<EnemyAttack>();
        float[] intervals = new float[4];
        for (int i = 0; i < intervals.Length; i++)
        {
            float interval = Field<float>(attack, "firingRate");
            // Each change of the private firingRate marks a new random interval; 1.1 seconds
            // leaves a margin over the 1 second maximum.
            Until(() => Field<float>(attack, "firingRate") != interval, 1.1f);
            intervals[i] = Field<float>(attack, "firingRate");
        }
        Assert.All(intervals, interval => Assert.InRange(interval, 0.5f, 1f));
        // Four distinct values show a new draw for each interval rather than one fixed rate.
        Assert.Equal(4, intervals.Distinct().Count());
        Rigidbody2D shot = Engine.Active<Rigidbody2D>().Last(b => b.CompareTag("Enemy_Projectile"));
        // Enemy shots move straight down at 10 under the same Projectile holder as the player's
        // shots.
        Assert.Equal((new Vector2(0, -10), "Projectile"), (shot.velocity, shot.transform.parent.name));
        Do("wait 2");
        // The stub makes destroyed objects equal null, so this shows the enemy shot is destroyed,
        // not pooled.
        Assert.True(shot == null);
    }

    [Fact]
    public void HitsDamageKillScoreAndShake()
    {
        StartGame();
        Do("fire on");
        Until(() => Manager.killCount == 1);
        Engine.Frame();
        // One frame after the first kill the score reads 100 and the experience count is 1.
        Assert.Equal(("000000100", 1), (Text("Score"), Manager.expKillCount));
        // The killed enemy is the one spawner child with 0 health; it stays there as a hidden
        // child.
        Health killed = Children("EnemySpawner").Select(t => t.GetComponent<Health>()).Single(h => h.GetHealth() == 0);
        Assert.False(killed.gameObject.activeSelf);
        // Hitting an enemy that is already dead must not count a second kill.
        killed.TakeDamage(10);
        Assert.Equal((1, 1), (Manager.killCount, Manager.expKillCount));
        Assert.Contains(Music.played, c => c.name == "Enemy Hit");
        // An effect is placed under Effects at the killed enemy's position.
        Assert.Contains(Children("Effects"), e => e.position == killed.transform.position);
        Until(() => PlayerHealth.GetHealth() < 100);
        // The first hit on the player costs 5 of its 100 HP, and the camera is shaken off the
        // origin and back to exactly zero within 3 seconds.
        Assert.Equal(95, PlayerHealth.GetHealth());
        Assert.Contains(Music.played, c => c.name == "Player Hit");
        Assert.NotEqual(Vector3.zero, Camera.main.transform.position);
        Until(() => Camera.main.transform.position == Vector3.zero, 3);
    }

    [Fact]
    public void ItemsDropAtTheSecondAndFourthKillAndWork()
    {
        StartGame();
        Do("fire on");
        // Stopping at a second kill or at the first item, whichever comes first, makes an early
        // drop fail the next assertion.
        Until(() => Manager.killCount == 2 || Children("ItemManager").Length > 0);
        Assert.Equal(2, Manager.killCount);
        Do("wait 0.2");
        GameObject healthUp = Children("ItemManager").Single().gameObject;
        Assert.Equal(("HealthUp", new Vector2(0, -8)), (healthUp.name, healthUp.GetComponent<Rigidbody2D>().velocity));
        // Damage brings health to 60 whatever it was, so the pickup can be measured: 60 + 30 = 90.
        PlayerHealth.TakeDamage(PlayerHealth.GetHealth() - 60);
        // Placing the item on the player and running one frame triggers the pickup.
        healthUp.transform.position = GameObject.Find("Player").transform.position;
        Engine.Frame();
        Assert.Equal(90, PlayerHealth.GetHealth());
        Until(() => Manager.killCount == 4 || Children("ItemManager").Length > 0);
        Assert.Equal(4, Manager.killCount);
        Do("wait 0.2");
        GameObject powerUp = Children("ItemManager").Single().gameObject;
        Assert.Equal("PowerUp", powerUp.name);
        powerUp.transform.position = GameObject.Find("Player").transform.position;
        Engine.Frame();
        AudioSource itemSound = GameObject.Find("ItemSoundManager").GetComponent<AudioSource>();
        // During the power-up every pooled shot, hidden or not, uses the power sprite at double
        // scale.
        Assert.All(Shots, s => Assert.Equal(("Power Shot 1", 2f), (s.GetComponent<SpriteRenderer>().sprite.name, s.localScale.x)));
        Assert.Equal((0f, 0.2f, true), (Music.volume, itemSound.volume, itemSound.isPlaying));
        // The power-up lasts 5 seconds: at 4.9 the power sprite is still set, and by 5.0 sprite,
        // scale and both volumes are back.
        Do("wait 4.9");
        Assert.Equal("Power Shot 1", Shots[0].GetComponent<SpriteRenderer>().sprite.name);
        Do("wait 0.1");
        Assert.All(Shots, s => Assert.Equal(("Shot 1", 1f), (s.GetComponent<SpriteRenderer>().sprite.name, s.localScale.x)));
        Assert.Equal((0.2f, 0f), (Music.volume, itemSound.volume));
    }

    [Fact]
    public void UltimateNeedsThreeStacksThenBeamsForFourSeconds()
    {
        StartGame();
        Ultimate ultimate = GameObject.Find("Ultimate").GetComponent<Ultimate>();
        for (int stack = 1; stack <= 3; stack++)
        {
            // Five kills fill the ultimate bar to 1, as the HUD fact shows, so each R press turns
            // a full bar into one stack; up to three stacks no beam appears.
            Manager.SetKillCount(5);
            Do("press R");
            Assert.Equal(stack, ultimate.GetUlitmateStack());
            Assert.Equal(stack, Bar("Ultimate Slider").value);
            Assert.Null(GameObject.Find("Beam"));
        }
        // Waits for an enemy shot inside the beam's future area at (0, 3), so firing can show that
        // the beam clears it.
        Until(() => Engine.Active<Collider2D>().Any(c => c.CompareTag("Enemy_Projectile") && InBeam(c, new Vector2(0, 3))), 5);
        Do("press R");
        float start = Time.time;
        GameObject beam = GameObject.Find("Beam");
        Assert.Equal(new Vector3(0, 3, 0), beam.transform.position);
        // The fourth R press fires the beam at (0, 3), and within that same step no enemy or enemy
        // shot is left in its reach.
        Assert.DoesNotContain(Engine.Active<Collider2D>(), c => InBeam(c, beam.transform.position));
        Assert.Equal(GameObject.Find("Player").transform, beam.transform.parent);
        Do("move 1 0", "wait 0.5");
        // The beam is a child of the player, so its x follows the player's moves.
        Assert.Equal(GameObject.Find("Player").transform.position.x, beam.transform.position.x);
        Until(() => Manager.killCount > 0, 3.3f);
        Assert.DoesNotContain(Engine.Active<Collider2D>(), c => InBeam(c, beam.transform.position));
        Until(() => !beam.activeSelf, 4);
        // The beam lasts 4 seconds of game time, within one decimal, and uses up all stacks.
        Assert.Equal(4, Time.time - start, 1);
        Assert.Equal(0, ultimate.GetUlitmateStack());
    }

    [Fact]
    public void LevelUpPausesOnThreeRewardsUntilOneIsChosen()
    {
        StartGame();
        Until(() => Enemies.Length == 2, 3);
        Manager.SetExpKillCount(20);
        Do("wait 0.1");
        // Reaching 20 opens the panel with a scale animation, so 0.1 seconds later its scale is
        // between 0 and 1.
        Assert.True(Panel.transform.localScale.x is > 0 and < 1);
        Do("wait 0.2");
        // By 0.3 seconds level 1 is reached, the next requirement is 30, and the game is paused at
        // timeScale 0.
        Assert.Equal((1, 30f, 0f), (Manager.level, Manager.expRequire, Time.timeScale));
        Assert.All(GameObject.Find("EnemySpawner").GetComponentsInChildren<EnemyAttack>(), a => Assert.Equal(0.5f, Field<float>(a, "firingRateEnd")));
        Assert.Equal(new Vector3(1, 1, 1), Panel.transform.localScale);
        // After the first two images come the reward icons, which follow Manager.temp: 0 Heal, 1
        // Fire Rate, 2 Shield, 3 Damage.
        Image[] icons = Panel.GetComponentsInChildren<Image>().Skip(2).ToArray();
        string[] names = { "Heal Icon", "Fire Rate Icon", "Shield Icon", "Damage Icon" };
        Assert.Equal(Manager.temp.Select(t => names[t]), icons.Select(i => i.sprite.name));
        // The first three texts, one per reward, must all differ.
        Assert.Equal(3, Panel.GetComponentsInChildren<TextMeshProUGUI>().Take(3).Select(t => t.text).Distinct().Count());
        Do("wait 1");
        // A further second with the panel open does not level again.
        Assert.Equal(1, Manager.level);
        Do("click SelectItemButton 0", "wait 0.3");
        // Choosing a reward closes the panel to scale 0 and resumes time within 0.3 seconds.
        Assert.Equal((Vector3.zero, 1f), (Panel.transform.localScale, Time.timeScale));
        for (int level = 2; level <= 3; level++)
        {
            // Setting the experience to the current requirement triggers each next level.
            Manager.SetExpKillCount((int)Manager.expRequire);
            Do("wait 0.3", "click SelectItemButton 0");
        }
        Assert.Equal(3, Manager.level);
        Assert.All(GameObject.Find("EnemySpawner").GetComponentsInChildren<EnemyAttack>(), a => Assert.Equal(0.5f, Field<float>(a, "firingRateEnd")));
    }

    [Fact]
    public void EachRewardAppliesItsEffect()
    {
        StartGame();
        Shooter shooter = GameObject.Find("Player").GetComponent<Shooter>();
        // temp is set directly so that buttons 0, 1 and 2 give Heal, Fire Rate and Damage.
        Manager.temp = new[] { 0, 1, 3 };
        PlayerHealth.TakeDamage(50);
        Do("click SelectItemButton 0");
        Assert.Equal(80, PlayerHealth.GetHealth());
        Do("click SelectItemButton 0");
        // Heal adds 30: from 50 to 80, then only up to the 100 maximum.
        Assert.Equal(100, PlayerHealth.GetHealth());
        Do("click SelectItemButton 1", "click SelectItemButton 1");
        Assert.Equal(0.16f, shooter.GetProjecttileFireRate(), 4);
        Assert.Equal(12f, shooter.GetProjectileSpeed(), 4);
        Do("click SelectItemButton 2");
        // The damage reward raises every pooled shot from the first ship's 10 to 12.
        Assert.All(Shots, s => Assert.Equal(12, s.GetComponent<DamageDealer>().GetDamage()));

        // With index 2 first, button 0 now gives the shield, which is attached under the player.
        Manager.temp = new[] { 2, 0, 1 };
        Do("click SelectItemButton 0");
        GameObject shield = GameObject.Find("Shield");
        Assert.Equal(GameObject.Find("Player").transform, shield.transform.parent);
        Until(() => shield == null);
        // Health still at 100 when the shield is gone shows that no hit got through while it
        // lasted; the next Until shows that hits count again afterwards.
        Assert.Equal(100, PlayerHealth.GetHealth());
        Until(() => PlayerHealth.GetHealth() < 100);
    }

    [Fact]
    public void ExperienceRequirementGrowsUntilTheLevelCap()
    {
        StartGame();
        // Each value is 1.5 times the previous one with the fraction dropped: 45 * 1.5 = 67.5
        // gives 67, and 67 * 1.5 = 100.5 gives 100.
        float[] requirements = { 20, 30, 45, 67, 100, 150 };
        for (int level = 1; level <= 6; level++)
        {
            Assert.Equal((requirements[level - 1], requirements[level - 1]), (Manager.expRequire, Bar("Exp Slider").maxValue));
            Manager.SetExpKillCount((int)Manager.expRequire - 1);
            Do("wait 0.1");
            Assert.Equal(level - 1, Manager.level);
            // One point below the requirement must neither level up nor show EXP FULL.
            Assert.DoesNotContain("EXP FULL", Text("Exp Text"));
            Manager.SetExpKillCount((int)Manager.expRequire);
            Do("wait 0.3");
            Assert.Equal((level, 0f), (Manager.level, Time.timeScale));
            Assert.Equal(3, Manager.temp.Distinct().Count());
            // Reward 2 is taken each time only to close the panel and resume.
            Do("click SelectItemButton 2", "wait 0.3");
        }
        Manager.SetExpKillCount(1000);
        Do("wait 0.3");
        // Past level 6 no level-up pauses the game: the level stays 6, the bar is full, EXP FULL
        // shows and the fill color changes.
        Assert.Equal((6, 1f, "EXP FULL"), (Manager.level, Time.timeScale, Text("Exp Text")));
        Assert.Equal(Bar("Exp Slider").maxValue, Bar("Exp Slider").value);
        Assert.Equal(new Color(0.57f, 0, 1, 1), GameObject.Find("Exp Fill").GetComponent<Image>().color);
    }

    [Fact]
    public void HudShowsHealthScoreUltimateExperienceAndInfo()
    {
        StartGame("press D");
        Do("fire on");
        Until(() => Manager.killCount == 2);
        Do("wait 0.1");
        Assert.Equal("000000200", Text("Score"));
        // Ship index 1 gives a health bar maximum of 150.
        Assert.Equal(150f, Bar("Health Slider").maxValue);
        // Two kills give 2 of the 20 experience needed for level 1.
        Assert.Equal((2f, 20f), (Bar("Exp Slider").value, Bar("Exp Slider").maxValue));
        Assert.Equal(PlayerHealth.GetHealth(), Bar("Health Slider").value);
        // The info text must match exactly, including its uneven spacing.
        Assert.Equal($"PlayerDamage : 5   AttackSpeed : 10  FireRate : 0.2  HP : {PlayerHealth.GetHealth()} Level : 0", Text("Player Info"));
        Manager.SetKillCount(5);
        Do("wait 0.1");
        Assert.Equal(1f, Bar("Ultimate Slider").value);
    }

    [Fact]
    public void BackgroundScrollsByItsSpeed()
    {
        StartGame();
        Vector2 before = Object.FindObjectOfType<SpriteScroller>().GetComponent<SpriteRenderer>().material.mainTextureOffset;
        Do("wait 1");
        Vector2 after = Object.FindObjectOfType<SpriteScroller>().GetComponent<SpriteRenderer>().material.mainTextureOffset;
        // The texture offset rises 0.2 on y in one second, compared to four decimals.
        Assert.Equal(0.2f, after.y - before.y, 4);
    }

    [Fact]
    public void DeathShakesThenLoadsGameOverWithCountsReset()
    {
        StartGame();
        Manager.SetKillCount(3);
        Manager.SetExpKillCount(3);
        // The counts are made non-zero so that their reset on game over can be seen.
        Manager.SetLevel(2);
        Health health = PlayerHealth;
        GameObject player = health.gameObject;
        // 95 damage leaves 5, so the next 5 point enemy hit kills the player.
        health.TakeDamage(95);
        Until(() => !health.IsAlive());
        Assert.False(player.GetComponent<Collider2D>().enabled);
        // On death the collider is disabled and two effects play under Effects; 1.5 seconds later
        // they are gone while the camera still shakes and the scene is unchanged.
        Assert.Equal(2, GameObject.Find("Effects").transform.childCount);
        Do("wait 1.5");
        Assert.Equal(0, GameObject.Find("Effects").transform.childCount);
        Assert.NotEqual(Vector3.zero, Camera.main.transform.position);
        Assert.Equal("Main Game Scene", Scene);
        Do("wait 0.6");
        Assert.Equal(("Game Over", "Game Over Music"), (Scene, Music.clip.name));
        // Game Over loads within 2.1 seconds of death, with its music and all counts back to 0.
        Assert.Equal((0, 0, 0), (Manager.killCount, Manager.expKillCount, Manager.level));
    }

    [Fact]
    public void GameOverShowsTheScoreThenRetriesOrGoesBack()
    {
        StartGame();
        Do("fire on");
        Until(() => Manager.killCount == 3);
        PlayerHealth.TakeDamage(PlayerHealth.GetHealth());
        Do("wait 2.1");
        int score = Object.FindObjectOfType<UIManager>().GetScore();
        Assert.True(score >= 300);
        // At least three kills give a score of at least 300, shown without zero padding on a line
        // after "Scored :".
        Assert.Equal($"Scored :\n{score}", Text("Score"));
        Do("click LoadGame");
        Assert.Equal(("Main Game Scene", "000000000"), (Scene, Text("Score")));
        // Retrying from Game Over starts from a zero score and still has only one GameManager and
        // one UIManager.
        Assert.Single(Engine.Active<GameManager>());
        Assert.Single(Engine.Active<UIManager>());
        PlayerHealth.TakeDamage(PlayerHealth.GetHealth());
        Do("wait 2.1", "click LoadMainMenu");
        // Going back to the menu from Game Over plays the menu music again.
        Assert.Equal(("Main Menu", "Menu Music", true), (Scene, Music.clip.name, Music.isPlaying));
    }
}
