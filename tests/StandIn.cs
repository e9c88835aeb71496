/*
 * Provides the base classes for these tests. Each test instance resets the static Host onto its
 * own temporary data folder, fixes the screen, DPI and frame rate, and switches both offline flags
 * off. Dispose moves the Host off that folder and then deletes it. One game server process starts
 * lazily on the first ServerUrl read and is shared by every test until the process exits.
 * SceneTest also builds the example scene against that server and adds helpers for input, console
 * capture and lookup by name.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts with an empty engine and its own data folder; the game server stand-in is
    /// shared by all tests.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        /// <summary>
        /// Lazy defers starting the server until a test first reads ServerUrl. No test owns the
        /// server, so it is disposed when the process exits.
        /// </summary>
        static readonly Lazy<GameServerProcess> server = new Lazy<GameServerProcess>(() =>
        {
            var process = new GameServerProcess("event-1");
            AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Dispose();
            return process;
        });

        protected static string ServerUrl => server.Value.Url;
        /// <summary>
        /// The Guid in "N" format is unique and has no dashes, so each test instance gets a fresh
        /// folder and no data carries over between tests.
        /// </summary>
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "sbr2-tests", Guid.NewGuid().ToString("N"));

        protected StandInTest()
        {
            Host.Reset(DataPath);
            Host.SetScreen(1920, 1080, 96);
            Host.SetFrameRate(60);
            // Both flags are static and are reset in every constructor, so a test that changes
            // either one cannot affect the next test.
            zenvelin.sbr2.Config.OFFLINE_MODE = false;
            zenvelin.sbr2.server.ServerAPI.OfflineMode = false;
        }

        public virtual void Dispose()
        {
            // The Host is pointed back at the temp root before the folder is deleted. An
            // IOException during the delete is swallowed so that cleanup cannot fail a test.
            Host.Reset(Path.GetTempPath());
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }

    /// <summary>A test on the example's scene, after its first frame.</summary>
    public abstract class SceneTest : StandInTest
    {
        protected readonly ExampleScene Scene;

        protected SceneTest()
        {
            Scene = ExampleScene.Build(ServerUrl);
            Host.Frames(1);
        }

        /// <summary>
        /// The default of two frames gives the simulated input a chance to take effect before the
        /// caller asserts anything.
        /// </summary>
        protected static void Click(GameObject target, int frames = 2) { Host.Click(Host.CenterOf(target)); Host.Frames(frames); }
        protected static void Touch(GameObject target, int frames = 2) { Host.Touch(Host.CenterOf(target)); Host.Frames(frames); }

        /// <summary>What the game logs while the action runs.</summary>
        protected static string Logged(Action action)
        {
            // The original writer is restored in finally, so an action that throws does not leave
            // Console redirected for later tests.
            var output = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { action(); } finally { Console.SetOut(output); }
            return log.ToString();
        }

        protected static GameObject Find(string name)
        {
            // This search includes inactive objects and returns the first name match in
            // enumeration order, or null when nothing matches.
            foreach (var t in Utils.FindObjectsInAllLoadedScenes<Transform>(includeInactive: true))
                if (t.name == name) return t.gameObject;
            return null;
        }
    }
}
