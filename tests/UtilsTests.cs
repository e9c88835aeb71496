/*
 * Tests that pin down the behaviour of the static Utils helpers: string distance and mail
 * correction, versions, currency text, random picks, timestamps, delayed execution, scene and tag
 * lookups, UI raycasts, rect-transform space conversions, device checks, interface and reflection
 * lookups, and deep cloning. Each test inherits a fresh engine from StandInTest and builds its
 * objects by hand. Where timing matters, a test drives the Host frame by frame at the base class's
 * 60 fps, so a delay in seconds maps to a known number of frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using zenvelin.sbr2;

namespace Tests
{
    public class UtilsTests : StandInTest
    {
        /// <summary>
        /// Both anchors sit at the parent's bottom-left and the pivot keeps its centre default. The
        /// anchored position is therefore the centre's offset from that corner. For example,
        /// position (100,100) with size (100,100) covers 50..150 on both axes.
        /// </summary>
        static RectTransform Rect(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rt.SetParent(parent, false);
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.sizeDelta = size;
            rt.anchoredPosition = position;
            return rt;
        }

        [Fact]
        public void MailDomainsAreCorrectedToTheClosestKnownOneAndExactOnesStay()
        {
            // The second argument is the allowed edit distance. A known domain within it replaces
            // the typed one, and exact known domains stay as they are. An address with no dot
            // after '@' comes back unchanged. In the last case only the ending is corrected and
            // the unknown name is kept.
            Assert.Equal("x@gmail.com", Utils.AutoCorrectMailDomain("x@gmial.cmo", 2));
            Assert.Equal("someone@mail.com", Utils.AutoCorrectMailDomain("someone@mail.com", 2));
            Assert.Equal("x@gmx.de", Utils.AutoCorrectMailDomain("x@gmx.de", 2));
            Assert.Equal("x@nodot", Utils.AutoCorrectMailDomain("x@nodot", 2));
            Assert.Equal("x@zzzzzz.org", Utils.AutoCorrectMailDomain("x@zzzzzz.orf", 2));
        }

        [Fact]
        public void StringDistanceCountsEditsWithTranspositions()
        {
            // Swapping two adjacent letters counts as one edit here. kitten→sitting costs 3: k→s,
            // e→i, and the inserted g. An empty string needs one insert per character.
            Assert.Equal(1, Utils.GetStringDistanceDL("gmial", "gmail"));
            Assert.Equal(3, Utils.GetStringDistanceDL("kitten", "sitting"));
            Assert.Equal(3, Utils.GetStringDistanceDL("", "abc"));
            Assert.Equal(0, Utils.GetStringDistanceDL("same", "same"));
        }

        [Fact]
        public void VersionsCompareByMajorMinorPatch()
        {
            // Parts compare as numbers, so 2 < 10 and 1.2.3 sorts before 1.10.0. Missing parts
            // count as zero, so "2" reads as 2.0.0.
            Assert.Equal(-1, Utils.CompareVersions("1.2.3", "1.10.0"));
            Assert.Equal(1, Utils.CompareVersions("2", "1.9.9"));
            Assert.Equal(0, Utils.CompareVersions(Utils.GetVersionInfo("1.2"), "1.2.0"));
            Assert.Equal("2.0.0", new Utils.VersionInfo("2").toString());
        }

        [Fact]
        public void CurrencySymbolsAreReplacedInOrder()
        {
            // Only symbols in the replacement set change: ₹ becomes INR, while € and plain text
            // come back as given.
            Assert.Equal("INR 100", Utils.ReplaceCurrencySymbols("₹ 100"));
            Assert.Equal("€ 5", Utils.ReplaceCurrencySymbols("€ 5"));
            Assert.Equal("PLN", Utils.ReplaceCurrencySymbols("PLN"));
        }

        [Fact]
        public void RatiosAndRandomPicksStayWithinWhatTheyAreGiven()
        {
            // The loop repeats because the results are random. With weights (0,2,0), only index 1
            // can ever be chosen.
            for (int i = 0; i < 50; i++)
            {
                Assert.Equal(1, Utils.RandomResultForRatios(0, 2, 0));
                Assert.InRange(Utils.Random(2f, 3f), 2f, 3f);
            }
            // A single zero weight still yields index 0, while two zero weights yield -1. An empty
            // array gives default(int), which is 0.
            Assert.Equal(0, Utils.RandomResultForRatios(0));
            Assert.Equal(-1, Utils.RandomResultForRatios(0, 0));
            Assert.True(Utils.RandomResult(1f));
            Assert.False(Utils.RandomResult(0f));
            Assert.Equal(7, Utils.PickRandomFrom(new List<int> { 7 }));
            Assert.Equal(0, Utils.PickRandomFrom(new int[0]));
            var text = Utils.GetRandomString(40);
            Assert.Equal(40, text.Length);
            Assert.True(text.All(char.IsLetterOrDigit));
            Assert.Contains(Utils.RandomEnum<ItemQuality>(), (ItemQuality[])Enum.GetValues(typeof(ItemQuality)));
            // 5 on 0..10 maps to 150 on 100..200. Unclamped, 50 would map to 600, so the clamp
            // caps it at 200. RoundToInt(137, 50) snaps to the nearest multiple, 150.
            Assert.Equal(150f, Utils.Map(5, 0, 10, 100, 200));
            Assert.Equal(200f, Utils.Map(50, 0, 10, 100, 200, clamp: true));
            Assert.Equal(150, Utils.RoundToInt(137, 50));
            Assert.Equal(35, Utils.RoundUpToIntGracefully(35, 50, 20)); // 15 away, more than 20% of 50
            // 42 is 8 below 50, which is within 20% of 50 (10), so it rounds up.
            Assert.Equal(50, Utils.RoundUpToIntGracefully(42, 50, 20));
        }

        [Fact]
        public void TimestampsCountSecondsSince2020()
        {
            // The expected count is computed from the same fixed epoch in UTC. The 0..5 range
            // absorbs the time between the two reads.
            var since2020 = (int)DateTime.Now.ToUniversalTime().Subtract(new DateTime(2020, 1, 1).ToUniversalTime()).TotalSeconds;
            Assert.InRange(Utils.GetTimestamp() - since2020, 0, 5);
            var before = Utils.GetTimestamp();
            // The arguments add an offset in hours, minutes and seconds: 0.5 h = 1800 s, plus 2
            // min = 120 s, plus 5 s gives 1925 s. The upper bound allows for any seconds that pass
            // during the test.
            var later = Utils.GetTimestamp(0.5f, 2, 5);
            Assert.InRange(later - before, 1925, 1925 + Utils.GetTimestamp() - before);
            Assert.InRange(Utils.GetTimestampDiff(Utils.GetTimestamp() - 10), 10, 12);
        }

        [Fact]
        public void DelayedExecutionFiresAfterItsDelayAndNotAfterACancel()
        {
            // The Main component only hosts the coroutines. At 60 fps each frame is about 1/60 s,
            // and the time scale of 0.5 halves scaled time.
            var behaviour = new GameObject("Delayer").AddComponent<Main>();
            int real = 0, scaled = 0, cancelled = 0, replaced = 0;
            Utils.ExecuteDelayed(behaviour, () => real++, 0.5f, "real");
            Utils.ExecuteDelayed(behaviour, () => scaled++, 0.5f, "scaled", inRealSeconds: false);
            Utils.ExecuteDelayed(behaviour, () => cancelled++, 0.1f, "cancelled");
            Utils.ExecuteDelayed(behaviour, () => replaced++, 0.1f, "replaced");
            // Reusing the name "replaced" supersedes the earlier call. After 20 frames only +10
            // has run, even though the first delay of 0.1 s had already passed.
            Utils.ExecuteDelayed(behaviour, () => replaced += 10, 0.2f, "replaced");
            // Cancelling accepts several names in one call, and a null or unknown name is ignored.
            Utils.CancelDelayedExecution("cancelled", null, "unknown");
            Time.timeScale = 0.5f;

            // 20 frames is about 0.33 s, less than the 0.5 s real delay. After 35 frames (about
            // 0.58 s) it fires. The scaled call needs 0.5 s of scaled time, which is about 1 s of
            // real time, so it fires only after 65 frames.
            Host.Frames(20);
            Assert.Equal((0, 0, 0, 10), (real, scaled, cancelled, replaced));
            Assert.True(Utils.IsDelayedExecutionRunning("real"));
            Host.Frames(15);
            Assert.Equal((1, 0, 10), (real, scaled, replaced));
            Assert.False(Utils.IsDelayedExecutionRunning("real"));
            Host.Frames(30);
            Assert.Equal((1, 1, 0, 10), (real, scaled, cancelled, replaced));

            behaviour.gameObject.SetActive(false);
            // On an inactive behaviour nothing is started, so the name is never reported as
            // running.
            Utils.ExecuteDelayed(behaviour, () => real++, 0f, "inactive");
            Assert.False(Utils.IsDelayedExecutionRunning("inactive"));
        }

        [Fact]
        public void ObjectsAndTransformsAreFoundInTheSceneAndByTag()
        {
            var root = new GameObject("Root");
            var child = new GameObject("Child A");
            child.transform.SetParent(root.transform);
            child.transform.localPosition = new Vector3(1, 2, 0);
            var grandChild = new GameObject("Child B");
            grandChild.transform.SetParent(child.transform);
            grandChild.transform.localPosition = new Vector3(0, 1, 0);
            grandChild.tag = "game";
            grandChild.AddComponent<GameDebug>();
            var hidden = new GameObject("Hidden");
            hidden.AddComponent<GameDebug>();
            hidden.SetActive(false);
            var excluded = new GameObject("Excluded");
            excluded.AddComponent<Main>();
            new GameObject("Excluded Child").transform.SetParent(excluded.transform);

            // A bare name finds "Child A" but not the grandchild "Child B". Reaching the
            // grandchild takes the path "Child A/Child B".
            Assert.Same(child, Utils.FindObjectInAllLoadedScenes("Child A"));
            Assert.Same(grandChild.transform, Utils.FindTransformInActiveScene("Child A/Child B"));
            Assert.Null(Utils.FindObjectInAllLoadedScenes("Child B"));
            Assert.Same(root, Utils.FindObjectInActiveScene("Root"));
            // Only the grandchild's GameDebug is active. Including inactive objects adds the one
            // on "Hidden", which makes 2.
            Assert.Single(Utils.FindObjectsInAllLoadedScenes<GameDebug>(includeInactive: false));
            Assert.Equal(2, Utils.FindObjectsInActiveScene<GameDebug>(includeInactive: true).Count);
            Assert.Same(grandChild.GetComponent<GameDebug>(), Utils.FindObjectWithTag<GameDebug>("game"));
            Assert.Single(Utils.FindObjectsWithTagInAllLoadedScenes<GameDebug>("game", true));
            Assert.Empty(Utils.FindObjectsWithTagInActiveScene<GameDebug>("server", true));
            Assert.Same(child.transform, Utils.FindByName(root.transform, "Child A"));
            Assert.Same(child.transform, Utils.FindByName(root.transform, "A", exactMatch: false));
            Assert.Null(Utils.FindByName(root.transform, "A"));
            // At this point Root has one direct child, so a single partial match shows that the
            // grandchild "Child B" is not counted.
            Assert.Single(Utils.FindManyByName(root.transform, "Child", exactMatch: false));
            // The "Excluded" root carries Main, so it and its child are left out of the result.
            Assert.DoesNotContain(Utils.FindRootObjectsInActiveSceneWithout<Transform, Main>(true), t => t.name.StartsWith("Excluded"));
            // Local positions add up along the chain: (1,2,0) + (0,1,0) = (1,3,0). Reversing the
            // arguments gives null because Root is not below the grandchild.
            Assert.Equal(new Vector3(1, 3, 0), Utils.GetLocalPosOfChildInParent(grandChild, root));
            Assert.Null(Utils.GetLocalPosOfChildInParent(root, grandChild));
            var created = Utils.FindOrCreate(root.transform, "Made");
            Assert.Same(created, Utils.FindOrCreate(root.transform, "Made"));
            Assert.True(Utils.IsSceneInBuild("Main"));
            Assert.False(Utils.IsSceneInBuild("Other"));
        }

        [Fact]
        public void UiRaycastsFindTheFrontMostUsableGraphic()
        {
            // The canvas fills the screen from the origin. Back covers 50..150 and Front covers
            // 80..120 on both axes. Front is added later, so it is the front-most graphic.
            new GameObject("Events").AddComponent<EventSystem>();
            var canvasRect = Rect("Canvas", null, Vector2.zero, new Vector2(Screen.width, Screen.height));
            canvasRect.pivot = canvasRect.anchoredPosition = Vector2.zero;
            var canvas = canvasRect.gameObject;
            canvas.AddComponent<Canvas>();
            var back = Rect("Back", canvas.transform, new Vector2(100, 100), new Vector2(100, 100)).gameObject;
            back.AddComponent<Image>();
            var front = Rect("Front", canvas.transform, new Vector2(100, 100), new Vector2(40, 40)).gameObject;
            front.AddComponent<Image>();
            var button = front.AddComponent<Button>();

            Assert.Same(front, Utils.GetFirstUiAtPos(new Vector2(100, 100), ~0));
            // With its button not interactable, Front is skipped and the hit falls through to Back
            // unless the honour flag is off.
            button.interactable = false;
            Assert.Same(back, Utils.GetFirstUiAtPos(new Vector2(100, 100), ~0));
            Assert.Same(front, Utils.GetFirstUiAtPos(new Vector2(100, 100), ~0, honorButtonInteractableStates: false));
            // Both images are on layer 0, so a mask with only bit 5 set finds nothing.
            Assert.Null(Utils.GetFirstUiAtPos(new Vector2(100, 100), 1 << 5));
            Assert.Same(back, Utils.GetFirstUiAtPos(new Vector2(60, 60), ~0));
            Assert.Null(Utils.GetFirstUiAtPos(new Vector2(300, 300), ~0));

            var cam = new GameObject("Cam").AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            // The camera sits 10 units behind z = 0, so a viewport point at depth 10 lands on the
            // canvas plane. The button is still not interactable there, so Back is expected.
            var world = cam.ViewportToWorldPoint(new Vector3(100f / Screen.width, 100f / Screen.height, 10));
            Assert.Same(back, Utils.GetFirstUiAtWorldPos(new Vector2(world.x, world.y), cam, ~0));
        }

        [Fact]
        public void RectAndVectorHelpersWorkOnLaidOutRectTransforms()
        {
            var canvas = Rect("Canvas", null, Vector2.zero, new Vector2(1000, 500));
            canvas.pivot = canvas.anchoredPosition = Vector2.zero;
            var panel = Rect("Panel", canvas, new Vector2(300, 200), new Vector2(200, 100));
            panel.localScale = new Vector3(2, 2, 1);
            var item = Rect("Item", panel, new Vector2(0, 0), new Vector2(20, 10));
            item.anchorMin = item.anchorMax = new Vector2(0.5f, 0.5f);
            item.anchoredPosition = new Vector2(10, 5);

            // The panel's centre is at (300,200), and its 200×100 size scaled by 2 spans 400×200,
            // so the rect starts at (100,100).
            Assert.Equal(new Rect(100, 100, 400, 200), Utils.RectTransformToScreenSpace(panel));
            // The item is anchored at the panel's centre, and its (10,5) offset is scaled by 2:
            // 300+20 = 320 and 200+10 = 210.
            Assert.Equal(new Vector3(320, 210, 0), item.position);
            var inCanvas = Utils.TransformRectFromTo(item, canvas);
            // The item's 20×10 size becomes 40×20 in canvas space, so its lower-left corner is
            // 320−20 = 300 and 210−10 = 200.
            Assert.Equal((300f, 200f, 40f, 20f), (inCanvas.x, inCanvas.y, inCanvas.width, inCanvas.height));
            Assert.Equal(new Vector3(320, 210, 0), Utils.Transform2DPointFromTo(null, item.gameObject, canvas.gameObject));
            Assert.Equal(new Vector3(320, 210, 0), Utils.Transform2DPivotFromTo(item, canvas));
            var viaRect = Utils.TransformRectFromTo(item, canvas, null);
            Assert.Equal(new Vector2(300, 200), viaRect.min);
            // Anchors are the rect divided by the reference: 100/1000, 100/500, 400/1000 and
            // 200/500. Comparing the ToString output avoids tiny float differences.
            Assert.Equal(new Rect(0.1f, 0.2f, 0.4f, 0.4f).ToString(), Utils.RectToAnchors(new Rect(100, 100, 400, 200), new Rect(0, 0, 1000, 500)).ToString());
            var bounds = Utils.CalculateRelativeChildrenRectTransformBounds(panel);
            // In panel space the item's centre is (10,5) and its size is 20×10, so its bounds run
            // from (0,0) to (20,10).
            Assert.Equal((new Vector3(0, 0, 0), new Vector3(20, 10, 0)), (bounds.min, bounds.max));
            var childless = Utils.CalculateRelativeChildrenRectTransformBounds(item);
            Assert.Equal((Vector3.zero, Vector3.zero), (childless.center, childless.size));
            // A vector carries only the panel's scale of 2, not its position.
            Assert.Equal(new Vector3(20, 20, 0), Utils.TransformVectorFromTo(new Vector3(10, 10, 0), panel.gameObject, canvas.gameObject));
            var screen = Utils.GetScreenAsRectInTargetSpace(canvas, null);
            Assert.Equal((0f, 0f, (float)Screen.width, (float)Screen.height), (screen.x, screen.y, screen.width, screen.height));
            // (25−300)/2 = −137.5 and (50−200)/2 = −75, measured from the panel's pivot in
            // unscaled units.
            Assert.Equal(new Vector3(-137.5f, -75, 0), Utils.WorldToRectSpace(new Vector3(25, 50, 0), panel, null));
            Utils.CornersToAnchors(item.gameObject);
            // After the anchors are moved onto the corners, both offsets are zero.
            Assert.Equal((Vector2.zero, Vector2.zero), (item.offsetMin, item.offsetMax));

            Assert.Equal(45f, Utils.AngleX(Vector2.zero, new Vector2(-1, 1)), 3);
            // Unity's == on Vector2 is approximate, so cos 90° rounding to a tiny value still
            // equals 0.
            Assert.True(new Vector2(0, 2) == Utils.AngleDegToPos(90, 2));
            // The result matches the cross product right × up, which is (0,0,1).
            Assert.Equal(new Vector3(0, 0, 1), Utils.GetNormal(Vector3.zero, Vector3.right, Vector3.up));
            Assert.Equal(0f, Vector3.Dot(Utils.CreateNormal(new Vector3(1, 2, 3)), new Vector3(1, 2, 3)), 4);
            var go = new GameObject("Scaled");
            go.transform.localPosition = new Vector3(2, 0, 0);
            Utils.ScaleAround(go, Vector3.zero, new Vector3(2, 2, 2));
            // A point 2 from the pivot doubles to 4. Scaling back to one returns it to 2.
            Assert.Equal((new Vector3(4, 0, 0), new Vector3(2, 2, 2)), (go.transform.localPosition, go.transform.localScale));
            Utils.ScaleAroundAbsolute(go, Vector3.zero, Vector3.one);
            Assert.Equal(new Vector3(2, 0, 0), go.transform.localPosition);
            var cam = go.AddComponent<Camera>();
            // The default vertical field of view is 60°. The half-angle tangent, tan 30° ≈ 0.577,
            // is widened by the 1920/1080 aspect ratio, which gives about 91.5° horizontally.
            Assert.Equal(2 * Math.Atan(Math.Tan(Math.PI / 6) * 1920 / 1080) * 180 / Math.PI, Utils.GetHorizontalFieldOfViewInDeg(cam), 3);
        }

        [Fact]
        public void DeviceAndScreenChecksFollowTheHost()
        {
            // The diagonal is 2560 px; at 264 dpi that is about 9.7 inches, and the 4:3 aspect
            // ratio is not square.
            Host.SetScreen(2048, 1536, 264);
            Host.SetDevices(touchSupported: true, mousePresent: false);
            Assert.True(Utils.IsTablet());
            Assert.False(Utils.IsSquareScreen());
            // Touch without a mouse gives index 0. The named overload returns the matching label
            // instead.
            Assert.Equal(0, Utils.DetectActiveControl());
            Assert.False(Utils.IsKeyboardConnected());
            Host.SetDevices(touchSupported: false, mousePresent: true, "Xbox Wireless Controller");
            Assert.True(Utils.IsControllerConnected());
            Assert.Equal("pad", Utils.DetectActiveControl("touch", "keys", "pad", "none"));
            Host.SetDevices(touchSupported: false, mousePresent: true, "Some Joystick");
            // A device with a different name gives index 1 rather than the pad result.
            Assert.Equal(1, Utils.DetectActiveControl());
            Host.SetScreen(1000, 1000, 0);
            Assert.True(Utils.IsSquareScreen());

            // The first call turns fullscreen on. The second turns it off and applies the given
            // 800×600 size.
            Utils.ToggleFullscreen(800, 600);
            Assert.True(Screen.fullScreen);
            Utils.ToggleFullscreen(800, 600);
            Assert.Equal((false, 800, 600), (Screen.fullScreen, Screen.width, Screen.height));
            Utils.DisableGC();
            Assert.Equal(UnityEngine.Scripting.GarbageCollector.Mode.Disabled, UnityEngine.Scripting.GarbageCollector.GCMode);
            Utils.EnableGC();
            Assert.Equal(UnityEngine.Scripting.GarbageCollector.Mode.Enabled, UnityEngine.Scripting.GarbageCollector.GCMode);
            // Under the Host, Quit only raises a flag, so the test process keeps running.
            Utils.Quit();
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void InterfaceLookupsFindTheScriptsThatImplementIt()
        {
            var go = new GameObject("Bike");
            var bike = go.AddComponent<Bike>();
            go.AddComponent<GameDebug>();
            go.layer = 3;
            Utils.GetScriptsWithInterface<ICameraman2DObject>(out var all, go);
            // Only Bike implements the interface, so the GameDebug on the same object is not
            // returned.
            Assert.Same(bike, all.Single());
            var reused = new List<ICameraman2DObject> { null, null };
            // The reused list's two nulls are cleared before filling, which leaves the single
            // match.
            Utils.GetScriptsWithInterfaceNonAlloc(ref reused, go);
            Assert.Same(bike, reused.Single());
            Assert.Same(bike, Utils.GetScriptWithInterface<ICameraman2DObject>(go));
            Assert.Same(bike, Utils.GetScriptWithInterfaceNonAlloc<ICameraman2DObject>(go));
            Assert.Null(Utils.GetScriptWithInterface<zenvelin.IRewindable>(go));
            Assert.True(Utils.IsObjectInLayerMask(1 << 3, go));
            // Mask 1<<3 contains only layer 3, so layer 4 tests false.
            Assert.False(Utils.IsLayerInLayerMask(1 << 3, 4));
        }

        /// <summary>
        /// The private field lives in Base, so reading it through a Derived instance shows that the
        /// lookup walks up the base types.
        /// </summary>
        class Base { private int secret = 4; }
        class Derived : Base { protected string Name { get; set; } = "derived"; int Twice(int x) => 2 * x; static int Answer() => 42; }

        [Fact]
        public void ReflectionHelpersReachPrivateMembersUpTheChain()
        {
            var obj = new Derived();
            Assert.Equal("derived", Utils.GetPropertyValue<string>(obj, "Name"));
            // A missing member throws a plain Exception unless throwException is false, in which
            // case the default value comes back.
            Assert.Throws<Exception>(() => Utils.GetPropertyValue<string>(obj, "Missing"));
            Assert.Null(Utils.GetPropertyValue<string>(obj, "Missing", throwException: false));
            Assert.Equal(4, Utils.GetFieldValue<int>(obj, "secret"));
            Assert.True(Utils.SetFieldValue(obj, "secret", 9));
            Assert.Equal(9, Utils.GetFieldValue<int>(obj, "secret"));
            Assert.False(Utils.SetFieldValue(obj, "missing", 1));
            Assert.Equal(-1, Utils.GetFieldValue(obj, "missing", false, -1));
            Assert.Equal(6, Utils.GetMethodResult<int>(obj, "Twice", 0, 3));
            // Passing a Type instead of an instance invokes a static method.
            Assert.Equal(42, Utils.GetMethodResult<int>(typeof(Derived), "Answer"));
            Assert.Equal(typeof(ItemMap), Utils.GetTypeInSameAssemblyAs<Item>("zenvelin.sbr2.ItemMap"));
            Assert.True(Utils.GetPropertyValue(typeof(ItemFactory), "Instance", out object factory));
            Assert.Same(ItemFactory.Instance, factory);
            Assert.Equal(3, Utils.EnumMaxValue(typeof(ItemQuality)));
        }

        [Fact]
        public void DeepCloneCopiesTheWholeGraph()
        {
            var item = ItemFactory.Instance.CreateItem(Mechanic.Map, ItemQuality.Rare, 1, 0, 2, false, new MapDropConfig(1, 0, 0, 0, 2, 0, ItemQuality.Rare));
            var data = item.GetSerializableData();
            // The clone must share no references with the source: the nested Map is a separate
            // object, yet both serialize to identical JSON.
            var clone = Utils.DeepClone(data);
            Assert.NotSame(data, clone);
            Assert.NotSame(data.Map, clone.Map);
            Assert.Equal(JsonUtility.ToJson(data), JsonUtility.ToJson(clone));
            // Changing the clone's Map leaves the source's level at 2.
            clone.Map.Level = 5;
            Assert.Equal(2, data.Map.Level);
        }
    }
}
