// The start: does the engine's part for the lobby and the city scene on the stand-in engine (builds
// each scene's objects and their serialized fields, steps frames, delivers input, triggers and
// collisions) and prints what the players would see and hear.
using System;
using System.Linq;
using System.Reflection;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

// The handler both prints a banner and records the scene name. The check after the lobby uses that
// name to decide whether to go on.
string loadedScene = null;
SceneManager.sceneLoaded += name => Console.WriteLine($"== {loadedScene = name} ==");

Console.WriteLine("== Lobby ==");
var manager = Add<PlayerInputManager>("Lobby");
// LoadGame sits on the manager's own object because JoinPlayer delivers OnPlayerJoined with
// SendMessage to that object only.
var loadGame = manager.gameObject.AddComponent<LoadGame>();
var texts = new[] { "Player One", "Player Two", "Start" }.Select(name => Add<TextMeshProUGUI>(name)).ToArray();
texts[2].text = "Press Join to start!";
texts[2].gameObject.SetActive(false);
Set(loadGame, "playerOneTextMesh", texts[0]);
Set(loadGame, "playerTwoTextMesh", texts[1]);
Set(loadGame, "startTextMesh", texts[2]);
// One frame before the joins lets every lobby behaviour get OnEnable and Start.
Time.Step(0.1f);
manager.JoinPlayer();
var playerTwo = manager.JoinPlayer();
while (!texts[2].gameObject.activeSelf) Time.Step(0.1f);
Console.WriteLine(string.Join(" | ", texts.Select(t => t.text)) + "; player 2 presses Join");
playerTwo.actions["Join"].pressed = true;
Time.Step(0.1f);
// Anything but a load of "City Scene" ends the run here.
if (loadedScene != "City Scene") return;

// LoadScene has just removed every object not marked kept, so this lists the players that survived
// the lobby.
Console.WriteLine("Players kept: " + string.Join(", ", GameObject.FindObjectsOfType<PlayerInput>().Select(p => p.gameObject.name)));
// The tag lets Camera.main find this camera.
var camera = Add<Camera>("Main Camera", "MainCamera");
camera.transform.rotation = new Quaternion(0, 0.38f, 0, 0.92f);
var sign = Add<FaceCamera>("Sign");
Add<TutorialTimer>("Tutorial Panel");
// The tag is what lets other scripts find the score manager by tag.
var score = Add<ScoreManager>("Score Manager", "ScoreManager");
(score.timerText, score.scoreText, score.endScoreText) = (Add<TextMeshProUGUI>("Timer"), Add<TextMeshProUGUI>("Score"), Add<TextMeshProUGUI>("End Score"));
(score.timer, score.pressureTime, score.timeStarted) = (20, 8, true);
var musicEmitter = Add<StudioEventEmitter>("Music");
var music = musicEmitter.gameObject.AddComponent<MusicSpeedController>();
// The emitter field is private, so it is injected by reflection, as the engine would do with a
// serialized field.
Set(music, "_emitter", musicEmitter);
(score.pressureTimeStarted, score.timeUp) = (new UnityEvent(), new UnityEvent());
score.pressureTimeStarted.AddListener(music.OnPressureTimeStarted);
score.timeUp.AddListener(music.OnTimeUp);

var burnManager = Add<BurnManager>("Burn Manager");
(burnManager.burnCount, burnManager.burnTimer) = (2, 6);
var fires = Enumerable.Range(1, 4).Select(i => new GameObject($"Fire {i}")).ToArray();
foreach (var fire in fires)
{
    fire.SetActive(false);
    Add<BuildingBurn>("Building", "Burnable").fire = fire;
}

var hero = Add<Grabbing>("Hero");
(hero.RightHand, hero.LeftHand) = (Add<Transform>("Right Hand"), Add<Transform>("Left Hand"));
hero.RightHand.position = new Vector3(1, 10, 0);
var heroBody = hero.gameObject.AddComponent<Rigidbody>();
var flyEmitter = hero.gameObject.AddComponent<StudioEventEmitter>();
Set(hero.gameObject.AddComponent<FlySoundController>(), "_emitter", flyEmitter);
// Each person is a ragdoll root with a tagged hips child. The collider returned is the hips'
// collider, which is what the hero's trigger receives.
Collider anna = Person("Anna"), ben = Person("Ben");
var characters = Add<EvilAndGoodCharacters>("Characters");
(characters.GoodCharachterAnimator, characters.EvilCharachterAnimator) = (Add<Animator>("Good"), Add<Animator>("Evil"));

// First frame: every behaviour in the city gets OnEnable and Start.
Time.Step(0.5f);
// The hero has no rotation, so forward is (0,0,1) and all 7.5 of the speed lies along it.
heroBody.velocity = new Vector3(0, 0, 7.5f);
Time.Step(0.5f);
Console.WriteLine($"Burning: {Burning()}; sign faces the camera: {sign.transform.rotation.Equals(camera.transform.rotation)}; " +
                  $"hero flies 7.5 of 15, Surge_Speed {flyEmitter.EventInstance.getParameterByName("Surge_Speed")}");
// Anna arrives twice as the same collider, then Ben.
foreach (var person in new[] { anna, anna, ben }) hero.gameObject.SendMessage("OnTriggerEnter", person);
Time.Step(0.5f);
Console.WriteLine($"Hands: right {hero.RightHandNPCName}, left {hero.LeftHandNPCName}; Anna's ragdoll follows the right hand: " +
                  $"{anna.transform.parent.position.Equals(hero.RightHand.position) && !anna.GetComponentInParent<Animator>().enabled && !anna.GetComponent<Rigidbody>().isKinematic}");
Console.WriteLine("Ben hits a wall hard:");
// The impact is 25 in size, well above the minimumForce of 5 set in Person.
ben.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, -25, 0) });
Console.WriteLine("Spawned under Ben's hips: " + string.Join(", ", GameObject.FindObjectsOfType<Transform>().Where(t => t.parent == ben.transform).Select(t => t.gameObject.name)));
hero.gameObject.SendMessage("OnTriggerEnter", Add<Collider>("Save Area", "SaveArea"));
hero.gameObject.SendMessage("OnTriggerEnter", anna);
// Anna is offered again at once after the save area; the next line reports the outcome.
Time.Step(0.5f);
Console.WriteLine($"Save area: hands \"{hero.RightHandNPCName}\" \"{hero.LeftHandNPCName}\", {score.scoreText.text}; grabbing Anna at once fails");
// Four frames make the two seconds reported below.
for (int i = 0; i < 4; i++) Time.Step(0.5f);
hero.gameObject.SendMessage("OnTriggerEnter", anna);
Console.WriteLine($"Two seconds later the right hand holds {hero.RightHandNPCName}; the player drops her");
hero.LetGoOfNPC(false);
characters.GoodCharacterAngery(true);
characters.EvilCharacterAngery(true);
Console.WriteLine($"Hands empty: {hero.RightHandNPCName == ""}; {score.scoreText.text}; yelling: {characters.GoodCharachterAnimator.GetBool("Yelling")}, {characters.EvilCharachterAnimator.GetBool("Yelling")}");

while (score.timerText.text != "End")
{
    Time.Step(0.5f);
    // timer is printed only on frames where it is a multiple of 3.
    if (score.timer % 3 == 0)
        Console.WriteLine($"Clock {score.timerText.text} (green {score.timerText.color.g:0.00}), Sped_Up {musicEmitter.EventInstance.getParameterByName("Sped_Up")}, " +
                          $"tutorial shown: {GameObject.FindObjectsOfType<TutorialTimer>().Any()}, burning: {Burning()}");
}
Console.WriteLine($"{score.timerText.text} | {score.scoreText.text} | {score.endScoreText.text.Replace('\n', ' ')}");

// Names the fires currently active.
string Burning() => string.Join(", ", fires.Where(f => f.activeSelf).Select(f => f.name));

// The default tag matches GameObject's own default.
static T Add<T>(string name, string tag = "Untagged") where T : Component, new() => new GameObject(name) { tag = tag }.AddComponent<T>();

static void Set(object target, string field, object value) =>
    target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

// This version also gives the ragdoll an animator controller with a 2-second Idle clip and a
// 3-second Panic clip, a CityPeople behaviour, health, and an impact sound with minimumForce 5.
static Collider Person(string name)
{
    var ragdoll = Add<CharacterRagdollProporties>(name);
    ragdoll.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
    {
        animationClips = new[] { new AnimationClip { name = "Idle", length = 2 }, new AnimationClip { name = "Panic", length = 3 } }
    };
    ragdoll.gameObject.AddComponent<CityPeople.CityPeople>();
    var hips = Add<Rigidbody>(name + " Hips", "NPC");
    hips.transform.parent = ragdoll.transform;
    (ragdoll.GrabbedRigidbody, ragdoll.rigidbodies, hips.isKinematic) = (hips.transform, new[] { hips }, true);
    hips.gameObject.AddComponent<NPCHealth>();
    var sound = hips.gameObject.AddComponent<PlaySoundOnCollission>();
    Set(sound, "soundEvent", new EventReference { Path = "event:/Impact" });
    Set(sound, "minimumForce", 5f);
    return hips.gameObject.AddComponent<Collider>();
}
