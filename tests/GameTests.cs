using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Console.SetOut(log);
        // A fixed seed makes the Random choices the same in every run.
        UnityEngine.Random.InitState(7);
    }

    // Loads one of the example's scenes as the engine does at the end of a frame, then plays its first frame.
    static void Load(int scene, RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        Application.platform = platform;
        Engine.sceneBuilder = Program.Build;
        // This only marks the scene. The PlayFrame after it plays one frame of whatever the last
        // test left and then loads the scene, and frames 1 plays the new scene's first frame,
        // where Start runs.
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.PlayFrame();
        Run("frames 1");
    }

    static void Run(string line) { Program.Run(line); }

    static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>
    /// Matches clones only, because the templates under the inactive Prefabs object are never
    /// active.
    /// </summary>
    static GameObject[] Enemies { get { return Engine.activeObjects.Where(g => g.name.StartsWith("Virus") && g.name.EndsWith("(Clone)")).ToArray(); } }

    /// <summary>
    /// The inverse of the camera's ScreenToWorldPoint with the camera at the origin: world (1, 0.5)
    /// gives "500 350".
    /// </summary>
    static string Pixel(Vector3 world) { return $"{400f + 100f * world.x} {300f + 100f * world.y}"; }

    /// <summary>
    /// Plays one frame at a time until done holds, and fails after 2000 frames, about 33 s of game
    /// time.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < 2000, "not within 2000 frames");
            Run("frames 1");
        }
    }

    /// <summary>
    /// Counts whole printed lines; Trim drops a trailing \r where lines end with \r\n.
    /// </summary>
    int Logged(string line) { return log.ToString().Split('\n').Count(l => l.Trim() == line); }

    /// <summary>
    /// Degrees from one point to another, brought into [0, 360): a point straight below gives 270.
    /// </summary>
    static float Angle(Vector3 from, Vector3 to) { return (Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg + 360f) % 360f; }

    [Fact]
    public void MenuBackdropScrollsAndTheLinesCutoffSwings()
    {
        Load(0);
        // Load's frame plus these 59 make 60 updates, one second; the expected cutoff is 0.05 +
        // 0.45 × 0.841 ≈ 0.429.
        Run("frames 59");
        Assert.Equal(1f, Get<MeshRenderer>("WhiteSpots").material.GetTextureOffset("_MainTex").x, 3);
        Assert.Equal(1f, Get<MeshRenderer>("BlackSpots").material.GetTextureOffset("_MainTex").x, 3);
        Assert.Equal(0.05 + 0.45 * Math.Abs(Math.Sin(1.0)), Get<MeshRenderer>("Lines").material.GetFloat("_Cutoff"), 3);
    }

    [Fact]
    public void MenuSpritesDriftLeftAndWrapAround()
    {
        Load(0);
        Transform wrapping = GameObject.Find("MenuSprite0").transform, drifting = GameObject.Find("MenuSprite1").transform;
        // Set just right of -12, so one frame's leftward drift takes it past; the sprite then
        // wraps to exactly x 12.
        wrapping.position = new Vector3(-11.9999f, 2f, 0f);
        Run("frames 1");
        Assert.Equal(12f, wrapping.position.x);
        Assert.True(drifting.position.x < 0f);
    }

    [Fact]
    public void MenuButtonsShowCreditsPlayAndExit()
    {
        Load(0);
        Run("send Menu Credits");
        // Find sees only active objects, so null here means deactivated.
        Assert.Null(GameObject.Find("MenuUI"));
        Assert.NotNull(GameObject.Find("Credits"));
        Run("send Menu EndCredits");
        Assert.NotNull(GameObject.Find("MenuUI"));
        Assert.Null(GameObject.Find("Credits"));
        Run("send Menu Exit");
        Assert.True(Application.isQuitting);
        // isQuitting is static, so it is set back before later runs.
        Application.isQuitting = false;
        Run("send Menu Play");
        // The load that Play asks for happens at the end of the frame that the send command plays.
        Assert.NotNull(GameObject.Find("LevelManager"));
    }

    [Fact]
    public void MusicSurvivesASceneLoad()
    {
        Load(0);
        GameObject music = Engine.activeObjects.Last(g => g.name == "Music"), menu = GameObject.Find("Menu");
        Run("send Menu Play");
        // The implicit bool turns false once an object is destroyed, so these show which of the
        // two survived the load.
        Assert.True(music);
        Assert.False(menu);
    }

    [Fact]
    public void LevelSpeedsUpSpawnsFasterAndSpawnsAtTheSpawnPoints()
    {
        Load(1);
        LevelManager level = Get<LevelManager>("LevelManager");
        float speed = LevelManager.levelSpeed;
        Assert.Equal(0.7f, level.spawnTime, 3);
        // 1 + 58 = 59 updates is not yet a second, so there is no speed-up and no enemy; the three
        // frames below pass the one-second mark.
        Run("frames 58");
        Assert.Equal(speed, LevelManager.levelSpeed);
        Assert.Empty(Enemies);
        Run("frames 3");
        Assert.Equal(speed + 0.002f, LevelManager.levelSpeed, 5);
        Assert.Equal(0.4f, level.spawnTime, 3);
        Vector3 spawned = Assert.Single(Enemies).transform.position;
        // The enemy is at a spawn point's height and at most 0.1 left of it, because it has moved
        // a few frames since it spawned.
        Assert.Contains(level.spawnPoints, p => p.position.y == spawned.y && p.position.x - spawned.x < 0.1f);
        Run("frames 180");
        Assert.Equal(0.1f, level.spawnTime, 3);
    }

    [Fact]
    public void EnemiesCrossToTheDeathZoneAndEveryFourthCostsTheLevel()
    {
        Load(1);
        Run("frames 120");
        Transform enemy = Enemies[0].transform;
        float x = enemy.position.x;
        Run("frames 1");
        // One frame moves it (levelSpeed × 20 + 2) / 60 to the left; at levelSpeed 0.002 that is
        // 2.04 / 60 ≈ 0.034.
        Assert.Equal(x - (LevelManager.levelSpeed * 20f + 2f) / 60f, enemy.position.x, 4);
        Run("frames 400");
        Assert.False(enemy);
        int destroyed = Logged("Destroy");
        Assert.True(destroyed >= 4);
        // There are as many Damage lines as Destroy lines divided by four, rounded down: 9 Destroy
        // lines give 2.
        Assert.Equal(destroyed / 4, Logged("Damage"));
        Assert.Equal("Damage", Get<Animator>("BlackShadow").state);

        // In the boss phase, enemies still get destroyed but add no damage; four space keys then
        // bring one more Damage.
        Run("send MainCamera StartMonster");
        Run("frames 300");
        Assert.True(Logged("Destroy") > destroyed);
        Assert.Equal(destroyed / 4, Logged("Damage"));
        for (int i = 0; i < 4; i++)
            Run("key space");
        Assert.Equal(destroyed / 4 + 1, Logged("Damage"));
    }

    [Fact]
    public void BackdropScrollsWithTheLevelSpeedAndLoops()
    {
        Load(1);
        Transform backdrop = GameObject.Find("Backdrop0").transform;
        float x = backdrop.position.x;
        Run("frames 1");
        // The backdrop moves 50 × levelSpeed units a second, so it moves 50 × levelSpeed / 60 in
        // one frame.
        Assert.Equal(x - 50f * LevelManager.levelSpeed / 60f, backdrop.position.x, 5);
        backdrop.position = new Vector3(-15.9999f, 0f, 0f);
        Run("frames 1");
        // One frame takes it past PointEnd at -16, and it is put back at PointStart, exactly 16.
        Assert.Equal(16f, backdrop.position.x);
    }

    [Fact]
    public void ClickingAnEnemyAttacksItUntilItDiesAndScores()
    {
        Load(1);
        Run("key space");
        Run("frames 70");
        GameObject enemy = Enemies[0];
        EnemyBehaviour target = enemy.GetComponent<EnemyBehaviour>();
        Animator light = Get<Animator>("Light");
        int life = target.life;
        Vector3 at = enemy.transform.position;
        Run("click " + Pixel(at));
        Assert.Equal(life - 1, target.life);
        Assert.Equal(1, Get<AudioSource>("Player").plays);
        Assert.Equal("Heal", enemy.transform.GetChild(0).GetComponent<Animator>().state);
        Assert.Equal("Attack", light.state);
        // The light turns toward the clicked enemy, to within 1°.
        Assert.Equal(Angle(light.transform.position, at), light.transform.eulerAngles.z, 1);
        // A click on nothing attacks nobody, not even the last target.
        Run("click 400 550");
        Assert.Equal(life - 1, target.life);
        // Each click takes one life and no enemy starts above 3, so this loop ends within three
        // clicks.
        while (enemy)
            Run("click " + Pixel(enemy.transform.position));
        Run("frames 1");
        Assert.Equal("Score: 1", Get<Text>("ScoreUI").text);
        Assert.Equal("Score: 1", Get<Text>("ScoreEnd").text);
        Assert.Equal("StopAttack", light.state);
        Assert.Equal("Heal", Get<Animator>("BlackShadow").state);
        // Healed back to full, the level takes four more hits before the damage.
        for (int i = 0; i < 3; i++)
            Run("key space");
        Assert.Equal(0, Logged("Damage"));
        Run("key space");
        Assert.Equal(1, Logged("Damage"));
    }

    [Fact]
    public void AnEnemyBehindThePlayerIsAttackedWithoutTurningTheLight()
    {
        Load(1);
        Run("frames 70");
        GameObject enemy = Enemies[0];
        enemy.transform.position = new Vector3(-3.3f, 2f, 0f);
        int life = enemy.GetComponent<EnemyBehaviour>().life;
        Run("click " + Pixel(enemy.transform.position));
        Assert.Equal(life - 1, enemy.GetComponent<EnemyBehaviour>().life);
        Assert.Null(Get<Animator>("Light").state);
        Assert.Equal(0, Logged("Heal"));
    }

    [Fact]
    public void OnAPhoneATouchThatBeginsStaysAndEndsAttacks()
    {
        Load(1, RuntimePlatform.Android);
        Run("frames 70");
        EnemyBehaviour target = Enemies[0].GetComponent<EnemyBehaviour>();
        int life = target.life;
        string at = Pixel(target.transform.position);
        Run("click " + at);
        Run("touch Began " + at);
        Run("touch Ended " + at);
        // A touch that begins and ends with nothing in between attacks nobody, and the mouse click
        // does nothing on Android.
        Assert.Equal(life, target.life);
        Run("touch Began " + at);
        Run("touch Stationary " + at);
        Run("touch Ended " + at);
        Assert.Equal(life - 1, target.life);
    }

    [Fact]
    public void BossPhaseStopsSpawningAndTheClickMovesThePlayer()
    {
        Load(1);
        Run("send MainCamera StartMonster");
        Assert.NotNull(GameObject.Find("Boss"));
        // Pixel (400, 600) is world (0, 3), up and to the right of the player at (-3, 0), at 45°.
        Run("click 400 600");
        Run("frames 59");
        Vector3 player = GameObject.Find("Player").transform.position;
        // After 60 updates the player has gone one unit along that line: -3 + 0.707 and 0.707.
        Assert.Equal(-3f + Math.Sqrt(0.5), player.x, 3);
        Assert.Equal(Math.Sqrt(0.5), player.y, 3);
        Run("frames 120");
        Assert.Empty(Enemies);
    }

    [Fact]
    public void TentaclesComeOutOneAtATimeTowardThePlayer()
    {
        Load(1);
        Run("send MainCamera StartMonster");
        Transform[] tentacles = Get<MonsterBehaviour>("Boss").tentacles;
        Run("frames 30");
        // No tentacle shows after about half a second, one shows at 1.5 s, none at 2.5 s and one
        // again at 3.5 s.
        Assert.DoesNotContain(tentacles, t => t.gameObject.activeSelf);
        Run("frames 60");
        Transform tentacle = Assert.Single(tentacles, t => t.gameObject.activeSelf);
        // The expected z is the angle to the player plus 270, that is minus 90, which turns the
        // tentacle's local up axis toward the player: a player straight left, at 180°, gives 90.
        Assert.Equal((Angle(tentacle.position, GameObject.Find("Player").transform.position) + 270f) % 360f, tentacle.eulerAngles.z, 1);
        Run("frames 60");
        Assert.DoesNotContain(tentacles, t => t.gameObject.activeSelf);
        Run("frames 60");
        Assert.Single(tentacles, t => t.gameObject.activeSelf);
    }

    [Fact]
    public void BulletsHitThePlayerAndTheSixthHitLoses()
    {
        Load(1);
        Run("send MainCamera StartMonster");
        Animator lose = Get<Animator>("LoseScreen");
        for (int hit = 0; hit < 6; hit++)
        {
            Assert.False(lose.enabled);
            Until(() => GameObject.Find("Bullet(Clone)"));
            GameObject bullet = GameObject.Find("Bullet(Clone)");
            // At 180° the bullet faces along -x.
            Assert.Equal(180f, bullet.transform.eulerAngles.z, 1);
            Until(() => !bullet);
            Assert.Equal(hit + 1, bullet.GetComponent<AudioSource>().clip.plays);
        }
        Assert.True(lose.enabled);
    }

    [Fact]
    public void AfterSevenMissedBulletsTheBossRetreatsAndTheLevelGoesOn()
    {
        Load(1);
        Run("send MainCamera StartMonster");
        // Pixel (100, 600) is world (-3, 3), straight above the player's start, so the player
        // moves up and the bullets pass by.
        Run("click 100 600");
        Animator spawner = Get<Animator>("Spawner");
        var bullets = new System.Collections.Generic.HashSet<GameObject>();
        Until(() =>
        {
            // Destroyed bullets drop out of activeObjects, so they are gathered while alive and
            // counted afterwards with the implicit bool.
            bullets.UnionWith(Engine.activeObjects.Where(g => g.name == "Bullet(Clone)"));
            return spawner.state == "Disappear";
        });
        Assert.Equal(7, bullets.Count(b => !b));
        Assert.False(Get<SpawnBullets>("Spawner").canShoot);
        Assert.Equal("BeginAgain", Get<Animator>("BlackShadow").state);

        Transform player = GameObject.Find("Player").transform;
        Vector3 from = player.position, to = GameObject.Find("OriginalPosition").transform.position;
        Run("click 400 0");
        // One frame covers a sixth of the remaining height to OriginalPosition.
        Assert.Equal(from.y + (to.y - from.y) / 6f, player.position.y, 3);
        Until(() => !Get<LevelManager>("LevelManager").isBossAttacking);
        Assert.Equal(-3f, player.position.x, 0.1f);
        Assert.Equal(0f, player.position.y, 0.1f);
        Run("send Spawner Deactivate");
        Assert.Null(GameObject.Find("Spawner"));
        Until(() => Enemies.Any());
        EnemyBehaviour enemy = Enemies[0].GetComponent<EnemyBehaviour>();
        int life = enemy.life;
        Run("click " + Pixel(enemy.transform.position));
        Assert.Equal(life - 1, enemy.life);

        // A second boss phase counts its own seven misses, and the player returns again.
        Run("send MainCamera StartMonster");
        // Each send counts one miss; after the sixth the animator still shows Damage, and the
        // seventh brings BeginAgain.
        for (int miss = 0; miss < 6; miss++)
            Run("send LevelManager ManageMonsterMecanic");
        Assert.Equal("Damage", Get<Animator>("BlackShadow").state);
        Run("send LevelManager ManageMonsterMecanic");
        Assert.Equal("BeginAgain", Get<Animator>("BlackShadow").state);
        Until(() => !Get<LevelManager>("LevelManager").isBossAttacking);
    }

    [Fact]
    public void LoseScreenButtonsRestartTheLevelOrGoToTheMenu()
    {
        Load(1);
        // Set by hand so that the reset to 0 on restart can be seen.
        LevelManager.score = 5;
        Run("send LevelManager RestartGame");
        Run("frames 1");
        Assert.Equal("Score: 0", Get<Text>("ScoreUI").text);
        Assert.Equal(0.002f, LevelManager.levelSpeed, 5);
        Run("send LevelManager GoToMainMenu");
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.Null(GameObject.Find("LevelManager"));
    }
}
