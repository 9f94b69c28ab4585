// Stand-in for the GameSparks server and the game's cloud code: a plain in-memory backend with
// accounts, diamonds, virtual goods, friends, leaderboards, match queues and challenges. The game
// never calls it directly; tests and the host's "server" lines may seed it.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api
{
    public static class Backend
    {
        internal class Account
        {
            public string Id, UserName, Password;
            public int Diamonds, WrongPasswords, Searches;
            public float LockedUntil;
            public readonly Dictionary<string, object> Goods = Json("orc", 0, "nature", 0, "undead", 0, "prophet", 0);
            public readonly List<Account> Friends = new List<Account>();
        }

        const float LockSeconds = 60, MatchWaitSeconds = 10;
        static readonly List<Account> accounts = new List<Account>();
        static readonly List<Account> signedInElsewhere = new List<Account>();
        static readonly Dictionary<string, Dictionary<Account, int>> scores = new Dictionary<string, Dictionary<Account, int>>();
        static readonly Dictionary<string, List<Account>> queues = new Dictionary<string, List<Account>>();
        static readonly List<Dictionary<string, object>> challenges = new List<Dictionary<string, object>>();
        internal static Account player;

        /// <summary>A fresh server: no accounts, nobody signed in, reachable.</summary>
        public static void Reset()
        {
            accounts.Clear();
            signedInElsewhere.Clear();
            scores.Clear();
            queues.Clear();
            challenges.Clear();
            player = null;
            GS.Available = true;
            MatchFoundMessage.Listener = null;
            MatchNotFoundMessage.Listener = null;
        }

        /// <summary>Seeds another player, signed in on another machine.</summary>
        public static void SignInElsewhere(string userName)
        {
            signedInElsewhere.Add(Find(userName));
        }

        /// <summary>Seeds another player waiting in the queue of a match short code.</summary>
        public static void WaitForMatch(string userName, string matchShortCode)
        {
            Queue(matchShortCode).Add(Find(userName));
        }

        /// <summary>Seeds a bought virtual good (orc, nature, undead, prophet).</summary>
        public static void Own(string userName, string good)
        {
            Find(userName).Goods[good] = 1;
        }

        static Account Find(string userName)
        {
            return accounts.FirstOrDefault(a => a.UserName == userName);
        }

        static Account ById(object id)
        {
            return accounts.FirstOrDefault(a => a.Id == id as string);
        }

        static List<Account> Queue(string matchShortCode)
        {
            if (!queues.ContainsKey(matchShortCode)) queues[matchShortCode] = new List<Account>();
            return queues[matchShortCode];
        }

        static Dictionary<Account, int> Board(string shortCode)
        {
            if (!scores.ContainsKey(shortCode)) scores[shortCode] = new Dictionary<Account, int>();
            return scores[shortCode];
        }

        static List<KeyValuePair<Account, int>> Ranked(string shortCode)
        {
            return Board(shortCode).OrderByDescending(s => s.Value).ToList();
        }

        internal static Dictionary<string, object> Json(params object[] pairs)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                json[(string)pairs[i]] = pairs[i + 1];
            }
            return json;
        }

        static Dictionary<string, object> Response(string type, params object[] pairs)
        {
            return Json(new object[] { "@class", "." + type }.Concat(pairs).ToArray());
        }

        static Dictionary<string, object> Error(string details)
        {
            return Json("error", Json("DETAILS", details));
        }

        static bool Online(Account account)
        {
            return account == player || signedInElsewhere.Contains(account);
        }

        internal static Dictionary<string, object> Answer(string request, Dictionary<string, object> data)
        {
            string userName = data.ContainsKey("userName") ? (string)data["userName"] : string.Empty;
            Account account = Find(userName);
            if (!GS.Available)
            {
                return Error("TIMEOUT");
            }
            if (request == "RegistrationRequest")
            {
                if (userName == string.Empty || account != null) return Error("TAKEN");
                accounts.Add(new Account { Id = Guid.NewGuid().ToString("N").Substring(0, 24), UserName = userName, Password = (string)data["password"] });
                // A successful registration here neither signs the player in nor returns authToken
                // or userId, so an AuthenticationRequest must follow. In GameSparks, a successful
                // RegistrationRequest also authenticates the new player.
                return Response("RegistrationResponse", "displayName", userName, "newPlayer", true);
            }
            if (request == "AuthenticationRequest")
            {
                if (account != null && account.LockedUntil > Time.unscaledTime) return Error("LOCKED");
                if (account == null || account.Password != (string)data["password"])
                {
                    if (account != null && ++account.WrongPasswords == 3)
                    {
                        account.WrongPasswords = 0;
                        account.LockedUntil = Time.unscaledTime + LockSeconds;
                    }
                    return Error("UNRECOGNISED");
                }
                account.WrongPasswords = 0;
                player = account;
                return Response("AuthenticationResponse", "authToken", Guid.NewGuid().ToString("N"), "displayName", userName, "newPlayer", false, "userId", account.Id);
            }
            if (player == null)
            {
                return Error("NOTAUTHORIZED");
            }
            switch (request)
            {
                case "AccountDetailsRequest":
                    return Response("AccountDetailsResponse", "currencies", Json("diamonds", player.Diamonds), "virtualGoods", player.Goods);
                case "LogEventRequest":
                    return Event((string)data["eventKey"], data);
                case "LeaderboardDataRequest":
                    string shortCode = (string)data["leaderboardShortCode"];
                    List<Dictionary<string, object>> entries = Ranked(shortCode).Take((int)data["entryCount"])
                        .Select((s, i) => Json("rank", i + 1, "userName", s.Key.UserName, shortCode.Substring(3), s.Value)).ToList();
                    return Response("LeaderboardDataResponse", "data", entries, "leaderboardShortCode", shortCode);
                case "GetLeaderboardEntriesRequest":
                    Dictionary<string, object> mine = Response("GetLeaderboardEntriesResponse");
                    foreach (string board in (List<string>)data["leaderboards"])
                    {
                        int rank = Ranked(board).FindIndex(s => s.Key == player);
                        if (rank >= 0) mine[board] = Json("userName", player.UserName, board.Substring(3), Board(board)[player], "rank", rank + 1);
                    }
                    return mine;
                case "MatchmakingRequest":
                    return Matchmaking(Queue((string)data["matchShortCode"]), data.ContainsKey("action") ? (string)data["action"] : string.Empty);
                case "CreateChallengeRequest":
                    List<string> challenged = (List<string>)data["usersToChallenge"];
                    if (challenged.Any(id => ById(id) == null)) return Error("UNKNOWN_PLAYER");
                    string challengeId = Guid.NewGuid().ToString("N").Substring(0, 24);
                    challenges.Add(Json("challengeId", challengeId, "challenger", player.Id, "challenged", challenged, "shortCode", data["challengeShortCode"], "message", data["challengeMessage"], "state", "ISSUED"));
                    return Response("CreateChallengeResponse", "challengeInstanceId", challengeId);
                case "ListChallengeRequest":
                    List<string> states = (List<string>)data["states"];
                    return Response("ListChallengeResponse", "challengeInstances", challenges.Where(c => states.Contains((string)c["state"])
                        && ((string)c["challenger"] == player.Id || ((List<string>)c["challenged"]).Contains(player.Id))).ToList());
            }
            return Error("UNKNOWN_REQUEST");
        }

        static Dictionary<string, object> Matchmaking(List<Account> queue, string action)
        {
            queue.Remove(player);
            Account opponent = queue.FirstOrDefault();
            if (action == "cancel")
            {
                return Response("MatchmakingResponse");
            }
            if (opponent != null)
            {
                queue.Remove(opponent);
                MatchFoundMessage found = new MatchFoundMessage { Participants = new[] { player, opponent }.Select(a => new MatchFoundMessage._Participant { DisplayName = a.UserName }).ToList() };
                Engine.Later(() => MatchFoundMessage.Listener?.Invoke(found));
            }
            else
            {
                Account waiting = player;
                int search = ++waiting.Searches;
                queue.Add(waiting);
                Engine.Later(() =>
                {
                    if (waiting.Searches == search && queue.Remove(waiting)) MatchNotFoundMessage.Listener?.Invoke(new MatchNotFoundMessage());
                }, MatchWaitSeconds);
            }
            return Response("MatchmakingResponse");
        }

        static Dictionary<string, object> Event(string eventKey, Dictionary<string, object> data)
        {
            Account other = ById(data.ContainsKey("player_id") ? data["player_id"] : data.ContainsKey("friend") ? data["friend"] : null);
            switch (eventKey)
            {
                case "diamondHandler":
                    player.Diamonds += (int)data["amount"];
                    return Response("LogEventResponse");
                case "findPlayers":
                    other = Find((string)data["userName"]);
                    if (other == null) return Error("NO_PLAYER");
                    return Response("LogEventResponse", "scriptData", Json("players", new[] { Json("displayName", other.UserName, "userName", other.UserName, "online", Online(other), "id", other.Id) }));
                case "friendRequest":
                    if (other == null) return Error("NO_PLAYER");
                    if (!player.Friends.Contains(other)) player.Friends.Add(other);
                    if (!other.Friends.Contains(player)) other.Friends.Add(player);
                    return Response("LogEventResponse");
                case "removeFriend":
                    if (other == null || !player.Friends.Remove(other)) return Error("NOT_A_FRIEND");
                    other.Friends.Remove(player);
                    return Response("LogEventResponse");
                case "getPlayerFriends":
                    Dictionary<string, object> list = new Dictionary<string, object>();
                    player.Friends.ForEach(f => list[f.Id] = Json("displayName", f.UserName));
                    return Response("LogEventResponse", "scriptData", Json("friendsList", list));
                case "onlineStatus":
                    if (other == null) return Error("NO_PLAYER");
                    return Response("LogEventResponse", "scriptData", Json("online", Online(other)));
            }
            if (eventKey.StartsWith("HS_") && data.ContainsKey(eventKey.Substring(3)))
            {
                Dictionary<Account, int> board = Board(eventKey);
                int posted = (int)data[eventKey.Substring(3)];
                int old = board.ContainsKey(player) ? board[player] : 0;
                board[player] = eventKey.StartsWith("HS_MULTI") ? old + posted : board.ContainsKey(player) ? Math.Max(old, posted) : posted;
                return Response("LogEventResponse");
            }
            return Error("UNKNOWN_EVENT");
        }
    }
}
