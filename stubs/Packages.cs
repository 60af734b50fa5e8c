// Stand-in for the engine's events and scene loading, and for the packages the scripts use: uGUI's
// Graphic, TextMesh Pro, the Input System, FMOD and Unity.Mathematics. Only the members the scripts
// call, plus a button to press and a parameter to read back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The start listens here and builds the named scene's objects.
        public static event Action<string> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            GameObject.scene.RemoveAll(g => !g.kept);
            sceneLoaded?.Invoke(sceneName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text;
        public void SetText(string value) => text = value;
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        // The stand-in button: the start and the tests hold it down or let it go.
        public bool pressed;
        public bool IsPressed() => pressed;
    }

    public class InputActionAsset
    {
        private readonly Dictionary<string, InputAction> actions = new();
        public InputAction this[string name] => actions.TryGetValue(name, out var a) ? a : actions[name] = new InputAction();
    }

    public class PlayerInput : MonoBehaviour
    {
        public int playerIndex;
        public InputActionAsset actions = new();
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public static PlayerInputManager instance { get; private set; }
        public int playerCount { get; private set; }

        public PlayerInputManager() => instance = this;

        // A device joins: a new player object, then OnPlayerJoined on the manager's object.
        public PlayerInput JoinPlayer()
        {
            var input = new GameObject("PlayerInput").AddComponent<PlayerInput>();
            input.playerIndex = playerCount++;
            gameObject.SendMessage("OnPlayerJoined", input);
            return input;
        }
    }
}

namespace FMOD.Studio
{
    public class EventInstance
    {
        private readonly Dictionary<string, float> parameters = new();
        public void setParameterByName(string name, float value) => parameters[name] = value;
        public float getParameterByName(string name) => parameters.TryGetValue(name, out var value) ? value : 0;
    }
}

namespace FMODUnity
{
    public struct EventReference { public string Path; }

    public class StudioEventEmitter : MonoBehaviour
    {
        public FMOD.Studio.EventInstance EventInstance = new();
    }

    public static class RuntimeManager
    {
        public static void PlayOneShotAttached(EventReference eventReference, GameObject gameObject) =>
            Debug.Log($"Sound {eventReference.Path} plays on {gameObject.name}");
    }
}

namespace Unity.Mathematics
{
    public static class math
    {
        public static float abs(float x) => Math.Abs(x);
    }
}
