// Stand-in for the engine's packages the scripts use: uGUI's Graphic, TextMesh Pro, the Input System
// and FMOD. Only the members the scripts call, plus a button to press and a parameter to read back.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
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
        private readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();
        public InputAction this[string name] => actions.TryGetValue(name, out var a) ? a : actions[name] = new InputAction();
    }

    public class PlayerInput : MonoBehaviour
    {
        public int playerIndex;
        public InputActionAsset actions = new InputActionAsset();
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
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public void setParameterByName(string name, float value) => parameters[name] = value;
        public float getParameterByName(string name) => parameters.TryGetValue(name, out var value) ? value : 0;
    }
}

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public FMOD.Studio.EventInstance EventInstance = new FMOD.Studio.EventInstance();
    }

    public static class RuntimeManager
    {
        public static void PlayOneShotAttached(EventReference eventReference, GameObject gameObject) =>
            Debug.Log($"Sound {eventReference.Path} plays on {gameObject.name}");
    }
}
