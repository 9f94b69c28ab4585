// Stand-in for the GameSparks client API (GameSparks.Core, GameSparks.Api.Requests, .Responses and
// .Messages): requests go to the in-memory Backend and answer on a later frame of the engine's loop,
// never inside Send.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GameSparks.Api;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>
    /// Available can be set here and nothing else changes it. In the GameSparks SDK, Available only
    /// reports whether the connection is up.
    /// </summary>
    public static class GS
    {
        /// <summary>True unless a test sets it false: then every request answers with an error.</summary>
        public static bool Available { get; set; } = true;

        public static bool Authenticated { get { return Backend.player != null; } }

        /// <summary>Signs the player out.</summary>
        public static void Reset()
        {
            Backend.player = null;
        }
    }

    public class GSData
    {
        internal readonly Dictionary<string, object> values;

        internal GSData(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public string JSON { get { return JsonSerializer.Serialize(values); } }

        public override string ToString()
        {
            return JSON;
        }

        internal object Get(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key)
        {
            return Get(key) as string;
        }

        public int? GetInt(string key)
        {
            return Get(key) as int?;
        }

        internal GSData GetGSData(string key)
        {
            Dictionary<string, object> value = Get(key) as Dictionary<string, object>;
            return value == null ? null : new GSData(value);
        }
    }
}

namespace GameSparks.Api.Requests
{
    using GameSparks.Api.Responses;

    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse, new()
    {
        readonly Dictionary<string, object> data = new Dictionary<string, object>();

        internal TRequest Set(string key, object value)
        {
            data[key] = value;
            return (TRequest)this;
        }

        public void Send(Action<TResponse> callback)
        {
            // The SDK sends the request to the GameSparks service. This stub instead asks the
            // in-memory Backend, and Backend reads the data only when the queued callback runs.
            Engine.Later(() => callback(new TResponse { data = new Core.GSData(Backend.Answer(GetType().Name, data)) }));
        }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
        public RegistrationRequest SetUserName(string userName) { return Set("userName", userName); }
        public RegistrationRequest SetPassword(string password) { return Set("password", password); }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }
        public AuthenticationRequest SetPassword(string password) { return Set("password", password); }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }
        public LogEventRequest SetEventAttribute(string name, string value) { return Set(name, value); }
        /// <summary>
        /// The long is stored as an int, which Backend's (int) casts require. Values outside the
        /// int range wrap here, whereas the SDK keeps a long attribute.
        /// </summary>
        public LogEventRequest SetEventAttribute(string name, long value) { return Set(name, (int)value); }
    }

    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest SetEntryCount(long entryCount) { return Set("entryCount", (int)entryCount); }
        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }
    }

    public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
    {
        public GetLeaderboardEntriesRequest SetLeaderboards(List<string> leaderboards) { return Set("leaderboards", leaderboards); }
    }

    public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
    {
        public MatchmakingRequest SetAction(string action) { return Set("action", action); }
        public MatchmakingRequest SetMatchShortCode(string shortCode) { return Set("matchShortCode", shortCode); }
        public MatchmakingRequest SetSkill(long skill) { return Set("skill", (int)skill); }
    }

    public class CreateChallengeRequest : GSTypedRequest<CreateChallengeRequest, CreateChallengeResponse>
    {
        public CreateChallengeRequest SetChallengeShortCode(string shortCode) { return Set("challengeShortCode", shortCode); }
        public CreateChallengeRequest SetChallengeMessage(string message) { return Set("challengeMessage", message); }
        public CreateChallengeRequest SetMaxPlayers(long maxPlayers) { return Set("maxPlayers", (int)maxPlayers); }
        public CreateChallengeRequest SetMinPlayers(long minPlayers) { return Set("minPlayers", (int)minPlayers); }
        public CreateChallengeRequest SetUsersToChallenge(List<string> users) { return Set("usersToChallenge", users); }
        public CreateChallengeRequest SetExpiryTime(DateTime expiry) { return Set("expiryTime", expiry); }
        public CreateChallengeRequest SetEndTime(DateTime end) { return Set("endTime", end); }
        public CreateChallengeRequest SetAutoStartJoinedChallengeOnMaxPlayers(bool autoStart) { return Set("autoStartJoinedChallengeOnMaxPlayers", autoStart); }
    }

    public class ListChallengeRequest : GSTypedRequest<ListChallengeRequest, ListChallengeResponse>
    {
        public ListChallengeRequest SetStates(List<string> states) { return Set("states", states); }
    }
}

namespace GameSparks.Api.Responses
{
    using GameSparks.Core;

    public class GSTypedResponse
    {
        internal GSData data;

        public GSData Errors { get { return data.GetGSData("error"); } }
        public bool HasErrors { get { return Errors != null; } }
        public GSData ScriptData { get { return data.GetGSData("scriptData"); } }
        public string JSONString { get { return data.JSON; } }
    }

    public class GSAuthenticationResponse : GSTypedResponse
    {
        public string AuthToken { get { return data.GetString("authToken"); } }
        public string DisplayName { get { return data.GetString("displayName"); } }
        public bool? NewPlayer { get { return data.Get("newPlayer") as bool?; } }
        public string UserId { get { return data.GetString("userId"); } }
    }

    public class AuthenticationResponse : GSAuthenticationResponse
    {
        public _Player SwitchSummary { get { return null; } }

        public class _Player
        {
        }
    }

    public class RegistrationResponse : GSAuthenticationResponse
    {
        public _Player SwitchSummary { get { return null; } }

        public class _Player
        {
        }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public GSData Currencies { get { return data.GetGSData("currencies"); } }
        public GSData VirtualGoods { get { return data.GetGSData("virtualGoods"); } }
    }

    public class LogEventResponse : GSTypedResponse
    {
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public IEnumerable<_LeaderboardData> Data
        {
            get { return ((List<Dictionary<string, object>>)data.Get("data")).Select(entry => new _LeaderboardData { BaseData = new GSData(entry) }); }
        }

        public class _LeaderboardData
        {
            public GSData BaseData { get; internal set; }
            public long? Rank { get { return BaseData.GetInt("rank"); } }
            public string UserName { get { return BaseData.GetString("userName"); } }
        }
    }

    public class GetLeaderboardEntriesResponse : GSTypedResponse
    {
    }

    public class MatchmakingResponse : GSTypedResponse
    {
    }

    public class CreateChallengeResponse : GSTypedResponse
    {
        public string ChallengeInstanceId { get { return data.GetString("challengeInstanceId"); } }
    }

    public class ListChallengeResponse : GSTypedResponse
    {
    }
}

namespace GameSparks.Api.Messages
{
    public class MatchFoundMessage
    {
        public static Action<MatchFoundMessage> Listener;
        public List<_Participant> Participants { get; internal set; }

        public class _Participant
        {
            public string DisplayName { get; internal set; }
        }
    }

    public class MatchNotFoundMessage
    {
        public static Action<MatchNotFoundMessage> Listener;
    }
}
