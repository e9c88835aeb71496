using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityStandIn;
using Xunit;
using zenvelin.sbr2;
using zenvelin.sbr2.server;

namespace Tests
{
    public class ServerTests : StandInTest
    {
        readonly ServerAPI api;
        readonly Main main;
        readonly string id = Guid.NewGuid().ToString("N"), key = Guid.NewGuid().ToString("N");

        public ServerTests()
        {
            // Main sits next to ServerAPI; the upload test later reads its SaveGameUploadLog.
            var go = new GameObject("Server") { tag = "server" };
            main = go.AddComponent<Main>();
            api = go.AddComponent<ServerAPI>();
            api.Url = ServerUrl;
        }

        /// <summary>
        /// Fails the test only if the request never finishes; failed requests also reach Finished,
        /// so callers check IsSuccess separately.
        /// </summary>
        static Request Done(Request request)
        {
            Assert.True(Host.RunUntil(() => request.Finished), "the request did not finish");
            return request;
        }

        /// <summary>
        /// Response?.Error keeps the failure message from throwing when there is no response.
        /// </summary>
        static T Data<T>(Request request) where T : class
        {
            Assert.True(Done(request).IsSuccess(), request.GetType().Name + " failed: " + request.Response?.Error);
            return request.GetData<T>();
        }

        [Fact]
        public void EveryCallSucceedsWithTheDataTheServerHolds()
        {
            bool? online = null;
            // UpdateIsOnline reports through its callback and also sets the static IsOnline.
            Done(ServerAPI.Instance.UpdateIsOnline(o => online = o));
            Assert.True(online);
            Assert.True(ServerAPI.IsOnline);
            Assert.True(Done(api.Ping()).IsSuccess());

            // Creates the player that the following calls address with the same id and key.
            Assert.Equal(id, Data<PlayerData>(api.PlayerNew("Rider", id, key)).uniqueId);
            Data<PlayerData>(api.PlayerNameSet(id, key, "Rider Two"));
            Assert.Equal("Rider Two", Data<PlayerData>(api.PlayerNameGet(id, key)).name);
            Assert.Empty(Data<PlayerMessagesData>(api.PlayerMessages(id, key)).messages);

            var saveGame = ScriptableObject.CreateInstance<SaveGame>();
            saveGame.AddResource(Resource.Token, 3);
            Assert.True(Done(api.SaveGameSet(id, key, false, saveGame)).IsSuccess());
            // The stored save comes back as Base64 of JSON; decoding and parsing it recovers the 3
            // tokens added above.
            var stored = JsonUtility.FromJson<SaveGame>(Request.Base64Decode(Data<SaveGameGetData>(api.SaveGameGet(id, key)).data));
            Assert.Equal(3, stored.Resources[(int)Resource.Token]);

            // The Label spells difficulty 1, region 0 and level 5 as 1-0-5; the time 41000 is also
            // the value that the value query returns.
            var recording = new Recording { Label = "1-0-5", Type = Recording.RecordingType.Time, Difficulty = 1, Region = 0, Level = 5, TimeInMilliSec = 41000 };
            Assert.True(Done(api.RecordingSet(id, key, null, recording)).IsSuccess());
            Assert.Equal(41000, JsonUtility.FromJson<Recording>(Data<RecordingData>(api.RecordingGet(id, "1-0-5", Recording.RecordingType.Time, null)).data).GetTimeInMilliSec());
            Assert.Equal("1-0-5", Data<RecordingsData>(api.RecordingHeaders(id)).recordings.Single().label);
            Assert.Contains(Data<RecordingsData>(api.RecordingsDifficulty("1-0-5", Recording.RecordingType.Time, 1f, false)).recordings, r => r.uniqueId == id && JsonUtility.FromJson<Recording>(r.data).Level == 5);
            // Headers from the value query carry the player id and the time but empty data.
            var header = Data<RecordingsData>(api.RecordingsValue("1-0-5", Recording.RecordingType.Time, 41000, true)).recordings.First();
            Assert.Equal((id, 41000, ""), (header.uniqueId, header.value, header.data));

            // event-1 is expected on the test server; joining returns a cohort id, and the lookups
            // by player and by cohort agree on it.
            Assert.Contains(Data<EventsData>(api.Events()).events, e => e.uniqueId == "event-1" && e.type == zenvelin.sbr2.EventType.Event);
            var cohortId = Data<EventCohortIdData>(api.EventJoin("event-1", id, key)).eventCohortUniqueId;
            Assert.Equal(cohortId, Data<EventCohortIdData>(api.EventPlayerCohortId("event-1", id, key)).eventCohortUniqueId);
            Assert.Contains(id, Data<EventCohortData>(api.EventCohort("event-1", cohortId)).players);
            // Participation stores a value, a data type and a free JSON string, and all three are
            // read back unchanged.
            Assert.True(Done(api.EventParticipationDataSet("event-1", id, key, 42, 2, "{\"laps\":3}")).IsSuccess());
            var participation = Data<EventParticipationData>(api.EventParticipationDataGet("event-1", id));
            Assert.Equal((42, 2, "{\"laps\":3}"), (participation.value, participation.dataType, participation.data));

            Assert.True(Done(api.SendSupportRequest("rider@example.com", "The jump is too short.")).IsSuccess());
            Assert.True(Done(api.NewsletterNew("rider@example.com", "tests")).IsSuccess());
        }

        [Fact]
        public void EmptyRequiredParametersAndAWrongKeyFailAsTheirRequestsSay()
        {
            // An empty name throws ArgumentException at the call itself.
            Assert.Throws<ArgumentException>(() => api.PlayerNameSet(id, key, ""));

            Request reported = null;
            // An empty key instead returns a request that is already Finished with
            // InvalidParameters and has already been handed to the callback, without the host
            // running.
            var quiet = api.PlayerNameGet(id, "", r => reported = r);
            Assert.True(quiet.Finished);
            Assert.Same(quiet, reported);
            Assert.Equal(RequestError.InvalidParameters, quiet.Error);

            Done(api.PlayerNew("Rider", id, key));
            // A wrong key reaches the server and fails with that request type's own invalid-key
            // error in the response.
            var wrongKey = Done(api.PlayerNameGet(id, "not-" + key));
            Assert.False(wrongKey.IsSuccess());
            Assert.Equal(RequestPlayerNameGet.ErrorInvalidPlayerKey, wrongKey.Response.Error);
        }

        [Fact]
        public void UpdateIsOnlineIsFalseWithTheServerDownAndSendsNothingOffline()
        {
            // Binds a free loopback port and then releases it, so the URL points at a port where
            // nothing listens.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            api.Url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            // IsOnline is forced true first, so the false afterwards must come from this call.
            ServerAPI.IsOnline = true;
            var down = Done(ServerAPI.Instance.UpdateIsOnline());
            Assert.False(ServerAPI.IsOnline);
            Assert.Equal(RequestError.RequestFailed, down.Error);

            // After SetupServer in offline mode, UpdateIsOnline returns a request that reads as
            // Finished yet stays in state New, and its callback never runs even after five frames.
            Config.OFFLINE_MODE = true;
            api.SetupServer();
            bool called = false;
            var request = api.UpdateIsOnline(o => called = true);
            Assert.True(ServerAPI.OfflineMode);
            Assert.True(request.Finished);
            Host.Frames(5);
            Assert.False(called);
            Assert.Equal(RequestState.New, request.State);
        }

        [Fact]
        public void UploadAndDownloadSyncTheSaveGameAndLogEachAttempt()
        {
            var anchors = ScriptableObject.CreateInstance<UserAnchorProvider>();
            var provider = ScriptableObject.CreateInstance<SaveGameProvider>();
            provider.FileName = "up.json";
            // Reflection gives the provider the shared anchors object; its anchor is still empty,
            // so the first upload fails with InvalidParameters and the download throws.
            Utils.SetFieldValue(provider, "UserAnchorProvider", anchors);

            Request failed = null;
            provider.Upload(false, r => failed = r, "no anchor yet");
            Assert.Equal(RequestError.InvalidParameters, failed.Error);
            Assert.Throws<Exception>(() => provider.Download(CancellationToken.None).GetAwaiter().GetResult());

            anchors.UserAnchor.UniqueId = id;
            anchors.UserAnchor.PlayerKey = key;
            // With the anchor holding the id and key, the player is created so that uploads are
            // accepted.
            Done(api.PlayerNew("Rider", id, key));
            var glider = ItemFactory.Instance.CreateItem(Mechanic.Glider, ItemQuality.Legendary, 1, 0, 1);
            provider.SaveGame.Inventory.AddNewItem(glider);
            provider.SaveGame.Inventory.SetItemInSlot(SlotCategory.Action2, glider);

            // Both upload forms are used: the task form completes with true, and the callback form
            // passes the finished request.
            var upload = provider.Upload(CancellationToken.None, reason: "test");
            Assert.True(Host.RunUntil(() => upload.IsCompleted));
            Assert.True(upload.Result);
            Request uploaded = null;
            provider.Upload(false, r => uploaded = r, "callback");
            Assert.True(Host.RunUntil(() => uploaded != null));
            Assert.True(uploaded.IsSuccess());

            // A second provider with a different file but the same anchor downloads the uploaded
            // game, replacing its default inventory with the one holding the glider.
            var fresh = ScriptableObject.CreateInstance<SaveGameProvider>();
            fresh.FileName = "down.json";
            Utils.SetFieldValue(fresh, "UserAnchorProvider", anchors);
            Assert.False(fresh.SaveGame.Inventory.HasMechanic(Mechanic.Glider));
            var download = fresh.Download(CancellationToken.None);
            Assert.True(Host.RunUntil(() => download.IsCompleted));
            Assert.True(download.Result.IsSuccess());
            Assert.Equal(Mechanic.Glider, fresh.SaveGame.Inventory.GetMechanicInSlot(SlotCategory.Action2));

            // Main logs each attempt with its reason, followed by its outcome, including the
            // failed first attempt.
            Assert.Equal("Attempting upload because: no anchor yet\nUpload failed: InvalidParameters.\n" +
                         "Attempting upload because: test\nUpload succeeded.\n" +
                         "Attempting upload because: callback\nUpload succeeded.\n", main.SaveGameUploadLog);
        }
    }
}
