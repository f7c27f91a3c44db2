using System.Collections;
using System.Collections.Generic;
using SolneDex;
using UnityEngine;
using Xunit;

namespace Bubble.Tests
{
    public class KernelRulesTests
    {
        private struct Ping
        {
        }

        [Fact]
        public void PublishReachesPreThenNormalThenPostSubscribers()
        {
            StandIn.Reset();
            var dispatcher = new EventDispatcher();
            var order = new List<string>();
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

            dispatcher.Publish(new Ping(), true);
            Assert.Equal(0, received);
            StandIn.RunFrames(2);

            Assert.Equal(1, received);
        }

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
            foreach (int priority in new[] { 0, 5, int.MinValue, 0 })
            {
                var service = holder.AddComponent<RecordingService>();
                service.priority = priority;
                service.log = log;
                services.Add(service);
            }

            manager.StartCoroutine(manager.SetupGameService(services));
            StandIn.RunFrames(30);

            Assert.Equal(new[]
            {
                "start " + int.MinValue, "done " + int.MinValue,
                "start 0", "start 0", "done 0", "done 0",
                "start 5", "done 5",
            }, log);
            Assert.All(services, s => Assert.True(s.SetupIsComplete));
        }
    }
}
