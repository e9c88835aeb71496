/*
 * Defines the typed reply for each server call and the plain data classes those replies are
 * parameterised with. Replies that only report success or failure derive from Response; the rest
 * derive from Response<T>, with T one of the data classes here, and several replies share one data
 * class. The data classes hold only public fields and lists of [Serializable] types, which is the
 * shape Unity's JsonUtility, used by Server, maps to JSON keys by field name.
 */
using System;
using System.Collections.Generic;

namespace zenvelin.sbr2.server
{
    // The responses of the requests and the data they carry.

    [Serializable] public class PingResponse : Response { }

    [Serializable] public class PlayerNewResponse : Response<PlayerData> { }
    [Serializable] public class PlayerNameGetResponse : Response<PlayerData> { }
    [Serializable] public class PlayerNameSetResponse : Response<PlayerData> { }

    [Serializable]
    public class PlayerData
    {
        public string uniqueId;
        public string name;
    }

    [Serializable] public class PlayerMessagesResponse : Response<PlayerMessagesData> { }

    [Serializable]
    public class PlayerMessagesData
    {
        public List<PlayerMessage> messages;
    }

    [Serializable]
    public class PlayerMessage
    {
        public string title;
        public string text;
    }

    [Serializable] public class SaveGameGetResponse : Response<SaveGameGetData> { }

    /// <summary>
    /// Holds the reverse of what Server.SaveGameSet sends, which is the SaveGame run through
    /// JsonUtility.ToJson and then Request.Base64Encode. Reading it back therefore takes a Base64
    /// decode followed by JsonUtility.FromJson.
    /// </summary>
    [Serializable]
    public class SaveGameGetData
    {
        /// <summary>
        /// The save game's JSON in Base64.
        /// </summary>
        public string data;
    }

    [Serializable] public class SaveGameSetResponse : Response { }

    [Serializable] public class RecordingSetResponse : Response { }
    [Serializable] public class RecordingGetResponse : Response<RecordingData> { }
    /// <summary>
    /// Three searches share RecordingsData. Server.PlayerRecordingHeaders filters by player, label
    /// and an optional type. RecordingsDifficulty and RecordingsValue instead send a label, a type,
    /// a target difficulty or value, and a headersOnly flag.
    /// </summary>
    [Serializable] public class RecordingHeadersResponse : Response<RecordingsData> { }
    [Serializable] public class RecordingsDifficultyResponse : Response<RecordingsData> { }
    [Serializable] public class RecordingsValueResponse : Response<RecordingsData> { }

    [Serializable]
    public class RecordingData
    {
        public string uniqueId;
        public string label;
        /// <summary>
        /// Server sends this enum as its integer value, and JsonUtility also reads and writes enum
        /// fields as integers.
        /// </summary>
        public Recording.RecordingType type;
        public float difficulty;
        /// <summary>
        /// When a recording is stored, Server fills this from Recording.GetValue(), not from a
        /// field.
        /// </summary>
        public int value;
        /// <summary>
        /// The recording's JSON; empty for headers.
        /// </summary>
        public string data;
    }

    [Serializable]
    public class RecordingsData
    {
        public List<RecordingData> recordings;
    }

    [Serializable] public class SupportRequestNewResponse : Response { }
    [Serializable] public class NewsletterNewResponse : Response { }

    [Serializable] public class EventsResponse : Response<EventsData> { }

    [Serializable]
    public class EventsData
    {
        public List<EventData> events;
    }

    [Serializable]
    public class EventData
    {
        public string uniqueId;
        public string name;
        public EventType type;
        public EventTimingType timing;
        public EventContentType content;
    }

    /// <summary>
    /// Joining and asking for the player's cohort both answer with the cohort's identifier only.
    /// That identifier is what Server.EventCohort, PlayerRecordingSet and PlayerRecordingGet take
    /// as eventCohortUniqueId.
    /// </summary>
    [Serializable] public class EventJoinResponse : Response<EventCohortIdData> { }
    [Serializable] public class EventPlayerCohortIdResponse : Response<EventCohortIdData> { }

    [Serializable]
    public class EventCohortIdData
    {
        public string eventCohortUniqueId;
    }

    [Serializable] public class EventCohortResponse : Response<EventCohortData> { }

    [Serializable]
    public class EventCohortData
    {
        public string uniqueId;
        public List<string> players;
    }

    [Serializable] public class EventParticipationDataGetResponse : Response<EventParticipationData> { }
    [Serializable] public class EventParticipationDataSetResponse : Response { }

    [Serializable]
    public class EventParticipationData
    {
        public int value;
        public int dataType;
        /// <summary>
        /// Server.EventParticipationDataSet sends a string unchanged and any other non-null object
        /// as its JsonUtility JSON. This field is therefore either the caller's own string or such
        /// JSON, and nothing in the string itself tells which.
        /// </summary>
        public string data;
    }
}
