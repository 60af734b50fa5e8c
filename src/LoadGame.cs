/*
 * Lobby that waits for two players and then loads "City Scene". OnPlayerJoined runs for each
 * joining PlayerInput. It keeps the input alive across scene loads, renames its object and stores
 * it as player one or two by playerIndex, updating the ready text. Start first collects any
 * PlayerInputs already present. It then waits until both slots are filled, pauses one real-time
 * second, shows the start prompt and loads the scene when either player presses "Join".
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class LoadGame : MonoBehaviour
{
  private const string _actionDropPeople = "Drop People";
  private const string _actionJoin = "Join";
  private PlayerInput playerOneInput;
  private PlayerInput playerTwoInput;
  [SerializeField] private GameObject inputTemplate;
  private bool loadingScene;
  [SerializeField] private TextMeshProUGUI playerOneTextMesh;
  [SerializeField] private TextMeshProUGUI playerTwoTextMesh;
  [SerializeField] private TextMeshProUGUI startTextMesh;

  IEnumerator Start()
  {
    var players  = FindObjectsOfType<PlayerInput>();

    foreach (var player in players)
    {
      if (player.playerIndex == 0)
      {
        playerOneInput = player;
      }
      else if (player.playerIndex == 1)
      {
        playerTwoInput = player;
      }
      else
      {
        Debug.Log($"unexpected player index: {player.playerIndex}");
      }
    }

    // The condition is checked every frame, so players joining later through OnPlayerJoined also
    // unblock it.
    yield return new WaitUntil(BothPlayersReady);
    // Real-time seconds, so the wait ignores Time.timeScale.
    yield return new WaitForSecondsRealtime(1);
    startTextMesh.gameObject.SetActive(true);
    // Both players' action maps must contain an action named "Join", or the lookup fails.
    yield return new WaitUntil(() => playerOneInput.actions[_actionJoin].IsPressed() ||
                                     playerTwoInput.actions[_actionJoin].IsPressed());
    SceneManager.LoadScene("City Scene");
  }

  public void OnPlayerJoined(PlayerInput input)
  {
    // Keeps each player's input and device pairing alive into the city scene.
    DontDestroyOnLoad(input);
    input.gameObject.name = $"Player_Input_{PlayerInputManager.instance.playerCount}";
    Debug.Log($"player index {input.playerIndex} joined");

    if (input.playerIndex == 0)
    {
      HandlePlayerOneJoined(input);
    }
    else if (input.playerIndex == 1)
    {
      HandlePlayerTwoJoined(input);
    }
    else
    {
      Debug.Log($"unexpected player index: {input.playerIndex}");
    }
  }

  private bool BothPlayersReady()
  {
    return playerOneInput != null && playerTwoInput != null;
  }
  private void HandlePlayerOneJoined(PlayerInput input)
  {
    playerOneInput = input;
    playerOneTextMesh.text = "Player 1 ready!";
  }

  private void HandlePlayerTwoJoined(PlayerInput input)
  {
    playerTwoInput = input;
    playerTwoTextMesh.text = "Player 2 ready!";
  }
}
