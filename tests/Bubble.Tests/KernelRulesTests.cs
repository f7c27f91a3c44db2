/*
 * Checks core framework rules in isolation: event dispatch order and deferred publishing, services
 * set up in priority groups, the CSV, plist and TMX readers on small inline inputs, camera
 * resizing, the alpha plane mesh and the dim layer's hide. Tests that create engine objects or run
 * frames call StandIn.Reset first, so nothing carries over from earlier tests. The parsers are
 * called as plain static functions.
 */
using System.Collections;
using System.Collections.Generic;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Bubble.Tests
{
    public class KernelRulesTests
    {
        /// <summary>
        /// An empty event type, used only as the key for dispatcher subscriptions.
        /// </summary>
        private struct Ping
        {
        }

        [Fact]
        public void PublishReachesPreThenNormalThenPostSubscribers()
        {
            StandIn.Reset();
            var dispatcher = new EventDispatcher();
            var order = new List<string>();
            // Subscribing in reverse order, post first and pre last, shows that delivery follows
            // the phase and not the order of subscription.
            dispatcher.OnEvent<Ping>().SubscribePost(e => order.Add("post"));
            dispatcher.OnEvent<Ping>().Subscribe(e => order.Add("normal"));
            dispatcher.OnEvent<Ping>().SubscribePre(e => order.Add("pre"));

            dispatcher.Publish(new Ping());

            Assert.Equal(new[] { "pre", "normal", "post" }, order);
        }

        [Fact]
        public void APostedEventArrivesOnALaterFrame()
        {
            StandIn.Reset();
            var dispatcher = new EventDispatcher();
            int received = 0;
            dispatcher.OnEvent<Ping>().Subscribe(e => received++);

            // Passing true queues the event instead of delivering it inside Publish; two frames
            // let the queue deliver it once.
            dispatcher.Publish(new Ping(), true);
            Assert.Equal(0, received);
            StandIn.RunFrames(2);

            Assert.Equal(1, received);
        }

        /// <summary>
        /// Logs when its pre-setup starts and ends, two frames apart, so the shared log shows which
        /// services overlap.
        /// </summary>
        private class RecordingService : SystemService
        {
            public int priority;
            public List<string> log;

            public override int InitPriority
            {
                get { return priority; }
            }

            public override IEnumerator PreSetupAsync()
            {
                log.Add("start " + priority);
                yield return null;
                yield return null;
                log.Add("done " + priority);
                OnFinishPreSetup();
            }
        }

        [Fact]
        public void EachPriorityGroupStartsAfterTheLowerGroupHasFinished()
        {
            StandIn.Reset();
            var log = new List<string>();
            var holder = new GameObject("Services");
            var manager = holder.AddComponent<GameServiceManager>();
            manager.Init(new EventDispatcher());
            var services = new List<SystemService>();
            // Two services share priority 0, and int.MinValue must come first, so the groups run
            // as MinValue, then both zeros, then 5.
            foreach (int priority in new[] { 0, 5, int.MinValue, 0 })
            {
                var service = holder.AddComponent<RecordingService>();
                service.priority = priority;
                service.log = log;
                services.Add(service);
            }

            manager.StartCoroutine(manager.SetupGameService(services));
            StandIn.RunFrames(30);

            // Both priority-0 services start before either finishes, so a group runs together
            // while each group waits for the one before it to end.
            Assert.Equal(new[]
            {
                "start " + int.MinValue, "done " + int.MinValue,
                "start 0", "start 0", "done 0", "done 0",
                "start 5", "done 5",
            }, log);
            Assert.All(services, s => Assert.True(s.SetupIsComplete));
        }

        [Fact]
        public void AnEmptyQuotedCsvFieldReadsAsEmpty()
        {
            // The quoted empty field between the commas must come back as an empty string, neither
            // dropped nor merged.
            Assert.Equal(new[] { "a", "", "b" }, CsvParser.ReadCSV("a,\"\",b")[0]);
        }

        [Fact]
        public void APlistWithAnEmptyDictAndAnEmptyArrayLoads()
        {
            // Self-closing dict and array elements must give empty containers, and the value after
            // them must still parse.
            var map = PlistReader.loadFile("<plist version=\"1.0\"><dict><key>frames</key><dict/>"
                + "<key>list</key><array/><key>scale</key><real>0.5</real></dict></plist>");

            Assert.Empty(map["frames"].asPlistMap());
            Assert.Empty(map["list"].asVector());
            Assert.Equal(0.5f, map["scale"].asFloat());
        }

        [Fact]
        public void AnIsometricMapWithAnImageAndAPlainTileLoadsWithItsLayerVisible()
        {
            // Gids start at firstgid 1, so local tile 0 with its property is read as gid 1, and
            // the bare tile 1 as gid 2 with an empty property map.
            string tmx = "<map version=\"1.0\" orientation=\"isometric\" width=\"2\" height=\"1\" tilewidth=\"64\" tileheight=\"32\">"
                + "<tileset firstgid=\"1\" name=\"ground\" tilewidth=\"64\" tileheight=\"32\"><image source=\"ground.png\" width=\"128\" height=\"32\"/>"
                + "<tile id=\"0\"><properties><property name=\"kind\" value=\"rock\"/></properties></tile><tile id=\"1\"/></tileset>"
                + "<layer name=\"floor\" width=\"2\" height=\"1\"><data><tile gid=\"1\"/><tile gid=\"2\"/></data></layer></map>";

            TmxMapInfo map = TmxMapInfo.loadFile(tmx);
            Assert.Equal(TmxMapInfo.TmxOrientation.TMXOrientationIso, map._orientation);
            Assert.Equal("rock", map._tileProps[1]["kind"]);
            Assert.Empty(map._tileProps[2]);
            Assert.True(map._layers[0]._visible);
            // A layer with no visible attribute counts as visible, and visible="0" hides it.
            Assert.False(TmxMapInfo.loadFile(tmx.Replace("<layer ", "<layer visible=\"0\" "))._layers[0]._visible);
        }

        [Fact]
        public void CameraResizeWithNoCameraSetSizesTheMainCameraOnAScreenChange()
        {
            StandIn.Reset();
            var holder = new GameObject("Resizer");
            // The resizer is enabled only after a MainCamera exists, since with no camera set it
            // must size the main camera itself.
            holder.SetActive(false);
            holder.AddComponent<CameraResize>();
            var cameraObject = new GameObject("Camera");
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            holder.SetActive(true);

            Screen.SetResolution(1080, 1920, true);
            StandIn.RunFrames(1);

            // For a 1080 by 1920 screen: 1920/1080 × 6.4 / 2 ≈ 5.689, a half-height that keeps the
            // view 6.4 units wide.
            Assert.Equal(1920f / 1080 * 6.4f / 2, camera.orthographicSize, 3);
        }

        [Fact]
        public void ASpawnedAlphaPlaneCoversTheCameraView()
        {
            StandIn.Reset();
            GameObject cameraGo = new GameObject("Camera");
            cameraGo.tag = "MainCamera";
            Camera camera = cameraGo.AddComponent<Camera>();
            GameObject go = new GameObject("AlphaPlane");
            go.SetActive(false);
            AlphaPlane plane = go.AddComponent<AlphaPlane>();
            MeshFilter filter = go.AddComponent<MeshFilter>();
            // The private material, renderer and filter fields are set by name while the object is
            // inactive, before it is enabled.
            Wire.Set(plane, "_material", new Material(), "_meshRender", go.AddComponent<MeshRenderer>(), "_meshFilter", filter);
            go.SetActive(true);

            plane.OnSpawn();

            // Vertex 2 is expected to be the top-right corner, at half the view's width (size ×
            // aspect) and half its height (size).
            Vector3 corner = filter.sharedMesh.vertices[2];
            Assert.Equal(camera.orthographicSize * camera.aspect, corner.x, 3);
            Assert.Equal(camera.orthographicSize, corner.y, 3);
        }

        [Fact]
        public void AHideDuringTheDimsFadeInStillHidesIt()
        {
            StandIn.Reset();
            GameObject go = new GameObject("DimLayer");
            go.AddComponent<CanvasGroup>();
            go.AddComponent<Image>();
            DimLayer dim = go.AddComponent<DimLayer>();
            dim.Init();
            // The dim starts fading in; two frames later, mid-fade, the hide is requested, and
            // after a second the object must be inactive.
            dim.showDim();
            StandIn.RunFrames(2);

            dim.hidDim();
            StandIn.RunSeconds(1);

            Assert.False(go.activeSelf);
        }
    }
}
