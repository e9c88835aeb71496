using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using zenvelin;
using zenvelin.sbr2;

namespace Tests
{
    public class InputMatrixTests : StandInTest
    {
        /// <summary>
        /// Test receiver: each handler appends its name, the event and a detail to Log, and returns
        /// Consume as the handled result that the test name calls consumed.
        /// </summary>
        public class Recorder : UiBaseForMatrix<UiStack>
        {
            public UiStack Stack;
            public bool Consume;
            public List<string> Log;
            public override UiStack GetUiStack() => Stack;
            public override void OnInputEnabled() => Log.Add(name + " enabled");
            public override void OnInputDisabled() => Log.Add(name + " disabled");
            public override bool OnKeyUp(KeyCode key) { Log.Add(name + " up " + key); return Consume; }
            public override bool OnPointerDown(GameObject target) { Log.Add(name + " down " + target.name); return Consume; }
            public override bool OnPointerClick(GameObject target) { Log.Add(name + " click " + target.name); return Consume; }
            public override bool OnTouchStart(GameObject target) { Log.Add(name + " touch " + target.name); return Consume; }
        }

        readonly List<string> log = new List<string>();

        /// <summary>
        /// Stack, Consume and Log are filled in before SetInputEnabled(true) because OnInputEnabled
        /// already writes to Log, so the enable order ends up in the shared log too.
        /// </summary>
        Recorder Receiver(string name, UiStack stack, bool consume)
        {
            var r = new GameObject(name).AddComponent<Recorder>();
            (r.Stack, r.Consume, r.Log) = (stack, consume, log);
            r.SetInputEnabled(true);
            return r;
        }

        [Fact]
        public void EventsGoToTheTopOfTheStackFirstUntilOneIsConsumed()
        {
            var main = new GameObject("Main");
            main.AddComponent<EventSystem>();
            main.AddComponent<Main>();
            // Main is added before any receiver exists, and this checks that its setup has made
            // the matrix available.
            Assert.True(InputMatrixProvider.InputMatrix.HasMatrix());
            var modal = Receiver("modal", UiStack.Modal, false);
            var debug = Receiver("debug", UiStack.Debug, true);
            var tooltip = Receiver("tooltip", UiStack.Tooltip, false);
            Assert.Equal(new[] { "modal enabled", "debug enabled", "tooltip enabled" }, log);

            log.Clear();
            Host.PressKey(KeyCode.Space);
            Host.Frames(2);
            // Dispatch follows the stack order Tooltip, Modal, Debug rather than creation order;
            // debug consumes but comes last, so all three receivers see the key.
            Assert.Equal(new[] { "tooltip up Space", "modal up Space", "debug up Space" }, log);

            log.Clear();
            modal.Consume = true;
            // Disabling is logged at once, and the disabled debug receiver gets no further input.
            debug.SetInputEnabled(false);
            Host.PressKey(KeyCode.Space);
            Host.Frames(2);
            Assert.Equal(new[] { "debug disabled", "tooltip up Space", "modal up Space" }, log);

            // Placed at (500, 500), so only pointer input at that position lands on it.
            var button = new GameObject("Button", typeof(RectTransform), typeof(Canvas), typeof(Image));
            ((RectTransform)button.transform).anchoredPosition = new Vector2(500, 500);
            log.Clear();
            // A click at (900, 900) hits nothing, so no handler is called.
            Host.Click(new Vector2(900, 900));
            Host.Frames(2);
            Assert.Empty(log);
            // One touch yields three phases, touch start, pointer down and click, and each phase
            // goes to tooltip before modal; modal consumes each, and debug stays disabled.
            Host.Touch(new Vector2(500, 500));
            Host.Frames(2);
            Assert.Equal(new[] { "tooltip touch Button", "modal touch Button", "tooltip down Button", "modal down Button", "tooltip click Button", "modal click Button" }, log);
        }
    }
}
