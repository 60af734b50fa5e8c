/*
 * Drives the game's behaviours through the engine in xUnit tests, with every test starting from an
 * empty scene. The constructor's LoadScene("Test") removes every object not marked kept by
 * DontDestroyOnLoad, then redirects Console into a StringWriter so Debug.Log output can be
 * searched. Each test builds objects with Add, Person and Hero, injects private fields with Set,
 * advances time with Run, and asserts on fields, texts and logged lines. The scene list, the
 * clock, Console and sceneLoaded are static and shared by all tests, which is why parallel runs
 * are switched off below.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the few objects its job needs in a fresh scene, steps frames and reads the result.
public class GameTests
{
    /// <summary>
    /// Collects everything Debug.Log, Debug.LogError and the logging members print, because they
    /// all write to Console.
    /// </summary>
    readonly StringWriter console = new();

    public GameTests()
    {
        // sceneLoaded handlers added by earlier tests stay subscribed and also run here.
        SceneManager.LoadScene("Test");
        Console.SetOut(console);
    }

    static void Run(float seconds)
    {
        // One half-second frame per loop, so Run(1.5f) steps three frames. A length that is not a
        // multiple of 0.5 rounds up: Run(0.7f) loops while i < 1.4, which gives two frames.
        for (int i = 0; i < seconds * 2; i++) Time.Step(0.5f);
    }

    static T Add<T>(string tag = "Untagged") where T : Component, new() =>
        new GameObject(typeof(T).Name) { tag = tag }.AddComponent<T>();

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static Collider Person(string name)
    {
        // The ragdoll root holds the Animator, and a child hips object tagged NPC holds a
        // kinematic Rigidbody and the returned collider. GetComponentInParent called on the
        // collider walks up transform.parent and finds the root's components.
        var ragdoll = new GameObject(name).AddComponent<CharacterRagdollProporties>();
        ragdoll.CharacterAnimator = ragdoll.gameObject.AddComponent<Animator>();
        var hips = new GameObject(name + " Hips") { tag = "NPC" };
        hips.transform.parent = ragdoll.transform;
        ragdoll.GrabbedRigidbody = hips.transform;
        ragdoll.rigidbodies = new[] { hips.AddComponent<Rigidbody>() };
        ragdoll.rigidbodies[0].isKinematic = true;
        return hips.AddComponent<Collider>();
    }

    static Grabbing Hero()
    {
        var hero = Add<Grabbing>();
        (hero.RightHand, hero.LeftHand) = (Add<Transform>(), Add<Transform>());
        // The hands are separate objects rather than children of the hero. The right hand sits at
        // (1,2,3) so that a test can check that a held ragdoll was moved there.
        hero.RightHand.position = new Vector3(1, 2, 3);
        return hero;
    }

    [Fact]
    public void LobbyReadiesBothPlayersThenJoinLoadsTheCity()
    {
        string loaded = null;
        SceneManager.sceneLoaded += name => loaded = name;
        var manager = Add<PlayerInputManager>();
        var loadGame = manager.gameObject.AddComponent<LoadGame>();
        TextMeshProUGUI one = Add<TextMeshProUGUI>(), two = Add<TextMeshProUGUI>(), start = Add<TextMeshProUGUI>();
        start.gameObject.SetActive(false);
        foreach (var (field, text) in new[] { ("playerOneTextMesh", one), ("playerTwoTextMesh", two), ("startTextMesh", start) })
            Set(loadGame, field, text);
        // One frame first, so the lobby behaviour runs OnEnable, Start and Update before anyone
        // joins.
        Run(0.5f);
        manager.JoinPlayer();
        var second = manager.JoinPlayer();
        // The third join gets playerIndex 2. It is expected to leave both texts alone and only log
        // an error.
        manager.JoinPlayer();
        Assert.Equal(("Player 1 ready!", "Player 2 ready!"), (one.text, two.text));
        Assert.Contains("unexpected player index: 2", console.ToString());
        // Counting from the joins, the start text is still hidden after 1 s and is expected to
        // show on the frame at 1.5 s.
        Run(1);
        Assert.False(start.gameObject.activeSelf);
        Run(0.5f);
        Assert.True(start.gameObject.activeSelf);
        Run(1);
        Assert.Null(loaded);
        // The pressed flag stays set, so the next frame sees Join held by the second player.
        second.actions["Join"].pressed = true;
        Run(0.5f);
        Assert.Equal("City Scene", loaded);
        // LoadScene drops every object not kept, so the three renamed players must have been kept.
        // They are listed in scene-list order, which is their join order.
        Assert.Equal(new[] { "Player_Input_1", "Player_Input_2", "Player_Input_3" },
                     Object.FindObjectsOfType<PlayerInput>().Select(p => p.gameObject.name));
    }

    [Fact]
    public void TutorialPanelHidesAfterTenSeconds()
    {
        var panel = Add<TutorialTimer>().gameObject;
        // Run(10) is 20 frames, and the behaviour only starts on the first of them. The panel is
        // expected to stay visible through all 20 and to be hidden on the 21st.
        Run(10);
        Assert.True(panel.activeSelf);
        Run(0.5f);
        Assert.False(panel.activeSelf);
    }

    [Theory]
    [InlineData(false, 2, 1, 2)]
    [InlineData(false, 4, 3, 3)]
    [InlineData(true, 2, 3, 3)]
    public void BuildingsCatchFireAtStartAndAgainEveryBurnTimer(bool burnAtStart, int burnCount, int least, int most)
    {
        var burnManager = Add<BurnManager>();
        (burnManager.burnCount, burnManager.burnTimer, burnManager.burnAtStart) = (burnCount, 3, burnAtStart);
        var fires = new[] { Add<Transform>(), Add<Transform>(), Add<Transform>() }.Select(t => t.gameObject).ToArray();
        // The assignment yields the fire object, so SetActive(false) hides the fire and not the
        // building.
        foreach (var fire in fires) (Add<BuildingBurn>("Burnable").fire = fire).SetActive(false);
        Run(0.5f);
        // least and most bound how many of the three fires are lit after the first frame. For
        // example, the row (false, 4, 3, 3) asks for four fires among three buildings and expects
        // all three lit.
        Assert.InRange(fires.Count(f => f.activeSelf), least, most);
        // The fires are put out so that the next count only sees fires lit during the following
        // six frames. With burnAtStart set, none are expected in that window.
        foreach (var fire in fires) fire.SetActive(false);
        Run(3);
        Assert.InRange(fires.Count(f => f.activeSelf), burnAtStart ? 0 : least, burnAtStart ? 0 : most);
    }

    [Fact]
    public void SignFacesTheCamera()
    {
        Add<Camera>("MainCamera").transform.rotation = new Quaternion(0, 0.6f, 0, 0.8f);
        var sign = Add<FaceCamera>();
        Run(0.5f);
        // Quaternion is a struct without its own Equals, so Assert.Equal compares it field by
        // field.
        Assert.Equal(new Quaternion(0, 0.6f, 0, 0.8f), sign.transform.rotation);
    }

    [Fact]
    public void CityPersonCrossFadesToItsClipsEvery15To20Seconds()
    {
        var animator = Add<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Wave" } } };
        animator.gameObject.AddComponent<CityPeople.CityPeople>();
        // Counts the lines logged by Animator.CrossFadeInFixedTime. The clip has no length set, so
        // its length is 0.
        int CrossFades() => console.ToString().Split('\n').Count(l => l.StartsWith("Animator cross-fades to Wave"));
        Run(15);
        // After 30 frames (15 s) there is exactly one cross-fade. Eleven more frames bring the
        // time to 20.5 s and a second one.
        Assert.Equal(1, CrossFades());
        Run(5.5f);
        Assert.Equal(2, CrossFades());
    }

    [Fact]
    public void HeroGrabsRightThenLeftNeverOnePersonTwiceAndNoThird()
    {
        var hero = Hero();
        // twin is a separate person with the same name as anna. This tells apart grabbing by
        // object from grabbing by name.
        Collider anna = Person("Anna"), twin = Person("Anna"), cleo = Person("Cleo");
        hero.gameObject.SendMessage("OnTriggerEnter", anna);
        Run(0.5f);
        Assert.Equal(hero.RightHand.position, anna.transform.parent.position);
        Assert.False(anna.GetComponentInParent<Animator>().enabled || anna.GetComponent<Rigidbody>().isKinematic);
        // anna is already held, twin goes to the left hand, cleo finds both hands full, and the
        // second twin changes nothing.
        foreach (var person in new[] { anna, twin, cleo, twin }) hero.gameObject.SendMessage("OnTriggerEnter", person);
        Assert.Equal(new[] { anna, twin }.Select(p => p.GetComponentInParent<CharacterRagdollProporties>()),
                     new[] { hero.RightHandNPCRagdollProporties, hero.LeftHandNPCRagdollProporties });
        Assert.True(cleo.GetComponentInParent<Animator>().enabled);
    }

    [Fact]
    public void SaveAreaScoresHeldPeopleThenGrabbingWaitsTwoSecondsAndDropScoresNothing()
    {
        var score = Add<ScoreManager>("ScoreManager");
        // The disabled ScoreManager gets no Start or Update, so only currentScore is read. The
        // "ScoreManager" tag is still set.
        score.enabled = false;
        var hero = Hero();
        Collider anna = Person("Anna"), ben = Person("Ben");
        hero.gameObject.SendMessage("OnTriggerEnter", anna);
        hero.gameObject.SendMessage("OnTriggerEnter", ben);
        Run(0.5f);
        hero.gameObject.SendMessage("OnTriggerEnter", Add<Collider>("SaveArea"));
        // Entering the save area with two people held is expected to score both and empty both
        // hands.
        Assert.Equal((2, "", ""), (score.currentScore, hero.RightHandNPCName, hero.LeftHandNPCName));
        // Three frames (1.5 s) after saving, a grab is still refused. One more frame, 2 s in all,
        // lets it through.
        Run(1.5f);
        hero.gameObject.SendMessage("OnTriggerEnter", anna);
        Assert.Equal("", hero.RightHandNPCName);
        Run(0.5f);
        hero.gameObject.SendMessage("OnTriggerEnter", anna);
        Assert.Equal("Anna", hero.RightHandNPCName);
        // Dropping with false is expected to empty the hand and leave the score at 2.
        hero.LetGoOfNPC(false);
        Assert.Equal((2, ""), (score.currentScore, hero.RightHandNPCName));
    }

    [Fact]
    public void ClockRunsDownRaisesPressureOnceAndSpeedsUpTheMusic()
    {
        var score = Add<ScoreManager>();
        (score.timerText, score.scoreText, score.endScoreText) = (Add<TextMeshProUGUI>(), Add<TextMeshProUGUI>(), Add<TextMeshProUGUI>());
        (score.timer, score.pressureTime, score.timeStarted, score.currentScore) = (2, 1, true, 3);
        var emitter = Add<StudioEventEmitter>();
        var music = emitter.gameObject.AddComponent<MusicSpeedController>();
        Set(music, "_emitter", emitter);
        int pressures = 0;
        (score.pressureTimeStarted, score.timeUp) = (new UnityEvent(), new UnityEvent());
        score.pressureTimeStarted.AddListener(() => pressures++);
        score.pressureTimeStarted.AddListener(music.OnPressureTimeStarted);
        score.timeUp.AddListener(music.OnTimeUp);
        Run(0.5f);
        // After one frame the clock shows "0:01" and its green part is 0.75.
        Assert.Equal(("0:01", "People \"saved\": 3", 0.75f), (score.timerText.text, score.scoreText.text, score.timerText.color.g));
        Run(0.5f);
        // The second frame is expected to raise pressure once and set Sped_Up to 1. Four more
        // frames must not raise it again, must set Sped_Up to 2 and must end the clock.
        Assert.Equal((1, 1f), (pressures, emitter.EventInstance.getParameterByName("Sped_Up")));
        Run(2);
        Assert.Equal((1, 2f), (pressures, emitter.EventInstance.getParameterByName("Sped_Up")));
        Assert.Equal(("End", "You \"saved\"\n3 people!"), (score.timerText.text, score.endScoreText.text));
    }

    [Fact]
    public void FlySoundFollowsSpeedAlongTheFacingDirection()
    {
        var body = Add<Rigidbody>();
        var emitter = body.gameObject.AddComponent<StudioEventEmitter>();
        Set(body.gameObject.AddComponent<FlySoundController>(), "_emitter", emitter);
        body.velocity = new Vector3(3, 0, 7.5f);
        Run(0.5f);
        // With no rotation, forward is (0,0,1), so the speed along it is 7.5. The expected 0.5 is
        // 7.5 over 15.
        Assert.Equal(0.5f, emitter.EventInstance.getParameterByName("Surge_Speed"));
        (body.transform.rotation, body.velocity) = (new Quaternion(0, 1, 0, 0), new Vector3(0, 0, 30));
        Run(0.5f);
        Assert.Equal(1f, emitter.EventInstance.getParameterByName("Surge_Speed"));
    }

    [Theory]
    [InlineData(9.9f, false, false)]
    [InlineData(10, true, false)]
    [InlineData(20, true, true)]
    public void CollisionsPlayTheImpactAndHardLandingsBleed(float speed, bool sound, bool dies)
    {
        // The hips are named "Anna Hips", which is the name the impact sound's log line must
        // contain.
        var hips = Person("Anna").gameObject;
        hips.AddComponent<NPCHealth>();
        var impact = hips.AddComponent<PlaySoundOnCollission>();
        Set(impact, "soundEvent", new EventReference { Path = "event:/Impact" });
        Set(impact, "minimumForce", 10f);
        Run(0.5f);
        // Only relativeVelocity is set. The rows put its size at 9.9 and 10 against the minimum of
        // 10, and at 20, the only row expected to log a death and to spawn a child under the hips.
        hips.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, speed, 0) });
        Assert.Equal(sound, console.ToString().Contains("Sound event:/Impact plays on Anna Hips"));
        Assert.Equal(dies, console.ToString().Contains("Player should die."));
        Assert.Equal(dies, Object.FindObjectsOfType<Transform>().Any(t => t.parent == hips.transform));
    }

    [Fact]
    public void MissingBloodPrefabIsLoggedAsAnError()
    {
        var prefab = Path.Combine(AppContext.BaseDirectory, "Resources", "FX_BloodSplatter.prefab");
        // The prefab file is moved aside so that Resources.Load finds nothing. The finally block
        // moves it back even when the frame throws, so later tests still find it.
        File.Move(prefab, prefab + ".away");
        Person("Anna").gameObject.AddComponent<NPCHealth>();
        try { Run(0.5f); }
        finally { File.Move(prefab + ".away", prefab); }
        Assert.Contains("Error: Prefab not found in Resources folder!", console.ToString());
    }

    [Fact]
    public void GoodAndEvilCharactersYellApart()
    {
        var characters = Add<EvilAndGoodCharacters>();
        Animator good = Add<Animator>(), evil = Add<Animator>();
        (characters.GoodCharachterAnimator, characters.EvilCharachterAnimator) = (good, evil);
        characters.GoodCharacterAngery(true);
        Assert.Equal((true, false), (good.GetBool("Yelling"), evil.GetBool("Yelling")));
        characters.EvilCharacterAngery(true);
        Assert.True(evil.GetBool("Yelling"));
    }
}
