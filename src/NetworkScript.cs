using UnityEngine;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;

/// <summary>
/// Lives on the NetworkManager prefab and is kept across scenes; holds the match state and posts the
/// player's scores to the leaderboards.
/// </summary>
public class NetworkScript : MonoBehaviour
{
    public bool multiplayer;
    public float Difficulty = 1;
    public string playerName;

    public GameSparksRTUnity GameSparksRTUnity
    {
        get { return GetComponent<GameSparksRTUnity>(); }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        MatchFoundMessage.Listener += OnMatchFound;
    }

    void OnMatchFound(MatchFoundMessage message)
    {
        multiplayer = true;
        UI ui = GameObject.Find("UI").GetComponent<UI>();
        foreach (MatchFoundMessage._Participant participant in message.Participants)
        {
            if (participant.DisplayName != playerName)
            {
                ui.MatchFound(participant.DisplayName);
            }
        }
        ui.StartCoroutine(ui.StartMultiPlayerGame());
    }

    public void SaveSingleplayerScore()
    {
        PostScore("BestNormal", "SINGLE_NORMAL");
        PostScore("BestHard", "SINGLE_HARD");
        PostScore("BestImpossible", "SINGLE_IMPOSSIBLE");
    }

    void PostScore(string record, string attribute)
    {
        // Only a best that was stored is posted, so a player who never played is not on the board.
        if (PlayerPrefs.HasKey(record))
        {
            SendScore(attribute, PlayerPrefs.GetInt(record));
        }
    }

    public void SaveMultiplayerScore(bool won)
    {
        // Picks the board as MenuButtonActions picks the match queue: 1.2 hard, 1 normal, else impossible.
        if (Difficulty == 1.2f)
        {
            SendScore("MULTI_HARD", won ? 1 : 0);
        }
        else if (Difficulty == 1)
        {
            SendScore("MULTI_NORMAL", won ? 1 : 0);
        }
        else
        {
            SendScore("MULTI_IMPOSSIBLE", won ? 1 : 0);
        }
    }

    void SendScore(string attribute, int score)
    {
        new LogEventRequest()
            .SetEventKey("HS_" + attribute)
            .SetEventAttribute(attribute, score)
            .Send((response) => {
                if (response.HasErrors)
                {
                    print("problem uploading highscore");
                }
            });
    }
}
