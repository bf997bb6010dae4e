/*
 * Tests how DorsaVelActor and DorsaVelModel load effects, skeletons and models through the host
 * and then drive them. Each load is only queued: nothing is attached until Host.AnswerPending
 * delivers it. That lets the tests check the ordering rules: handlers are set before the load,
 * late answers are dropped, and a second load replaces the first. Every test's actor sits under a
 * canvas sorted as ("Effects", 7), and the loaded children are expected to inherit that sorting.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorsaVelExample;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace DorsaVel.Tests
{
    public class ActorTests : HostTest
    {
        /// <summary>
        /// The actor's parent canvas; its sorting layer and order are what loaded renderers and
        /// nested canvases are expected to copy unless the actor is given its own.
        /// </summary>
        private readonly DorsaVelCanvas m_Canvas;
        private readonly DorsaVelActor m_Actor;

        /// <summary>
        /// Builds the canvas first and sets its sorting before creating the actor under it, so
        /// every later load sees ("Effects", 7).
        /// </summary>
        public ActorTests()
        {
            m_Canvas = Element<DorsaVelCanvas, Canvas>();
            m_Canvas.SortingLayerName = "Effects";
            m_Canvas.SortingOrder = 7;
            m_Actor = ExampleHost.NewObject("Actor", m_Canvas.CachedTran).AddComponent<DorsaVelActor>();
        }

        /// <summary>
        /// An inactive, moved prefab with a renderer, a nested canvas and one particle system per
        /// (start delay, start lifetime) pair.
        /// </summary>
        private static GameObject Effect(params float[] timing)
        {
            GameObject effect = ExampleHost.NewObject("Spark", null);
            effect.transform.localPosition = new Vector3(5, 5);
            effect.SetActive(false);
            effect.AddComponent<Renderer>();
            ExampleHost.NewObject("Glow", effect.transform).AddComponent<Canvas>();
            // Timing is read in pairs, so an odd-length array would index past its end on the last
            // pair.
            for (int i = 0; i < timing.Length; i += 2)
            {
                var main = ExampleHost.NewObject("Particles", effect.transform).AddComponent<ParticleSystem>().main;
                main.startDelayMultiplier = timing[i];
                main.startLifetimeMultiplier = timing[i + 1];
            }
            return effect;
        }

        private static GameObject Skeleton()
        {
            var data = new SkeletonData();
            data.Animations["idle"] = 1;
            data.Animations["run"] = 0.5f;
            data.Skins.Add("red");
            data.Bones.Add("hand");
            GameObject obj = ExampleHost.NewObject("Hero", null);
            obj.AddComponent<SkeletonGraphic>().Initialize(data);
            return obj;
        }

        private static GameObject Model()
        {
            GameObject obj = ExampleHost.NewObject("Man", null);
            obj.AddComponent<Animation>();
            obj.AddComponent<Renderer>();
            return obj;
        }

        /// <summary>
        /// Registers the prefab, loads it, delivers the answer and returns the actor's first child,
        /// which is the instance the load attached.
        /// </summary>
        private GameObject LoadEffect(string name, GameObject prefab, float playTime = 0)
        {
            Host.Assets[name] = prefab;
            m_Actor.LoadEffect(name, playTime);
            Host.AnswerPending();
            return m_Actor.CachedTran.GetChild(0).gameObject;
        }

        [Fact]
        public void EffectIsPlacedSortedStretchedAndReported()
        {
            // Two particle systems: delay 0.5 with lifetime 1.5, and delay 0 with lifetime 1.
            Host.Assets["Spark"] = Effect(0.5f, 1.5f, 0, 1);
            DorsaVelActor loaded = null;
            m_Actor.SetOnLoadedBeforeLoad(a => loaded = a);
            // Play time 4, with Hierarchy as the scaling mode passed in its int form.
            m_Actor.LoadEffect("Spark", 4, (int)ParticleSystemScalingMode.Hierarchy);
            // The handler must not run until the host answers.
            Assert.Null(loaded);
            Host.AnswerPending();

            Assert.Same(m_Actor, loaded);
            GameObject effect = m_Actor.CachedTran.GetChild(0).gameObject;
            // The child is a new instance, not the registered prefab itself.
            Assert.NotSame(Host.Assets["Spark"], effect);
            Assert.True(effect.activeSelf);
            // The prefab was moved to (5, 5) and inactive; the attached instance is expected to be
            // reset to the actor's origin and active.
            Assert.Equal(Vector3.zero, effect.transform.localPosition);
            Renderer renderer = effect.GetComponent<Renderer>();
            Canvas nested = effect.GetComponentsInChildren<Canvas>(true)[0];
            // Both the renderer and the nested canvas take the parent canvas's ("Effects", 7), and
            // the nested canvas must also override sorting for that to apply.
            Assert.Equal(("Effects", 7), (renderer.sortingLayerName, renderer.sortingOrder));
            Assert.Equal((true, "Effects", 7), (nested.overrideSorting, nested.sortingLayerName, nested.sortingOrder));
            ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>(true);
            // With play time 4, every delay and lifetime is expected to double (0.5 to 1, 1.5 to
            // 3, 1 to 2), and every duration to become 10.
            Assert.Equal(new[] { 1f, 0f }, particles.Select(p => p.main.startDelayMultiplier));
            Assert.Equal(new[] { 3f, 2f }, particles.Select(p => p.main.startLifetimeMultiplier));
            Assert.Equal(new[] { 10f, 10f }, particles.Select(p => p.main.duration));
            Assert.All(particles, p => Assert.Equal(ParticleSystemScalingMode.Hierarchy, p.main.scalingMode));
            Assert.All(particles, p => Assert.True(p.isPlaying));
        }

        [Fact]
        public void SortingGivenBeforeOrAfterTheLoadIsUsed()
        {
            m_Actor.SetEffectSortingLayer("Top", 3);
            Renderer renderer = LoadEffect("Spark", Effect(1, 1)).GetComponent<Renderer>();
            Assert.Equal(("Top", 3), (renderer.sortingLayerName, renderer.sortingOrder));
            m_Actor.SetEffectSortingLayer("Top", 4);
            Assert.Equal(4, renderer.sortingOrder);
        }

        [Fact]
        public void NothingIsStretchedWithoutTimeAndTheHandlerRunsWithoutAnEffect()
        {
            // A system with zero delay and zero lifetime, loaded with play time 4, is expected to
            // keep duration 5, lifetime 0 and Local scaling.
            ParticleSystem particles = LoadEffect("Still", Effect(0, 0), 4).GetComponentsInChildren<ParticleSystem>(true)[0];
            Assert.Equal((5f, 0f, ParticleSystemScalingMode.Local), (particles.main.duration, particles.main.startLifetimeMultiplier, particles.main.scalingMode));

            int loads = 0;
            m_Actor.SetOnLoadedBeforeLoad(a => loads++);
            // An asset the host does not have still ends the load, so the handler runs once with
            // no effect attached.
            m_Actor.LoadEffect("Missing");
            Host.AnswerPending();
            Assert.Equal(1, loads);
        }

        [Fact]
        public void LateAnswersBindNothingAndASecondLoadReplacesTheFirst()
        {
            Host.Assets["Spark"] = Effect(1, 1);
            Host.Assets["Smoke"] = Effect(1, 1);
            int loads = 0;
            m_Actor.SetOnLoadedBeforeLoad(a => loads++);
            // Each of the two loads is cancelled by a destroy call before the host answers, so
            // neither the handler nor a child should appear.
            m_Actor.LoadEffect("Spark");
            m_Actor.DestroyEffect();
            m_Actor.LoadModel("Spark");
            m_Actor.DestroyChildren();
            Host.AnswerPending();
            Assert.Equal((0, 0), (loads, m_Actor.CachedTran.childCount));

            // Two loads in a row before one answer: only one is reported and only one child
            // remains.
            m_Actor.LoadEffect("Spark");
            m_Actor.LoadEffect("Smoke");
            Host.AnswerPending();
            Assert.Equal(1, loads);
            Assert.Equal(1, m_Actor.CachedTran.childCount);

            var gone = ExampleHost.NewObject("Gone", m_Canvas.CachedTran).AddComponent<DorsaVelActor>();
            gone.SetOnLoadedBeforeLoad(a => loads++);
            gone.LoadEffect("Spark");
            // An actor destroyed while its load is pending must not have its handler called when
            // the answer arrives.
            Object.DestroyImmediate(gone.CachedObj);
            Host.AnswerPending();
            Assert.Equal(1, loads);
        }

        [Fact]
        public void SkeletonAnimatesChangesSkinGraysFollowsAndReportsEvents()
        {
            SkeletonGraphic graphic = LoadEffect("Hero", Skeleton()).GetComponent<SkeletonGraphic>();
            Assert.Same(graphic, m_Actor.SkeletonGetGraphic());
            var events = new List<string>();
            m_Actor.SkeletonOnStart(e => events.Add("start " + e.AnimationName));
            m_Actor.SkeletonOnInterrupt(e => events.Add("interrupt " + e.AnimationName));
            m_Actor.SkeletonOnEnd(e => events.Add("end " + e.AnimationName));
            m_Actor.SkeletonOnDispose(e => events.Add("dispose " + e.AnimationName));
            m_Actor.SkeletonOnComplete(e => events.Add("complete " + e.AnimationName));

            // The same track is set twice: idle is looped, and run, which lasts 0.5, is not
            // looped.
            m_Actor.SkeletonSetAnimation("idle", 0, true, false);
            m_Actor.SkeletonSetAnimation("run", 0, false, false);
            // Six frames of 0.1 give 0.6 seconds, past run's 0.5 length, so run completes during
            // this call.
            RunFrames(6);
            Assert.Equal("run", m_Actor.SkeletonGetAnimation().AnimationName);
            m_Actor.SkeletonSetAnimation("idle", 1);
            Assert.Null(m_Actor.SkeletonGetAnimation(0));
            m_Actor.SkeletonSetEmptyAnimation(0.2f, 0);
            // The full order of callbacks from the calls above; the empty animation reports its
            // name as "<empty>".
            Assert.Equal(new[]
            {
                "start idle", "interrupt idle", "end idle", "dispose idle", "start run", "complete run",
                "end run", "dispose run", "start idle", "end idle", "dispose idle", "start <empty>",
            }, events);

            m_Actor.SkeletonChangeSkin("red");
            Assert.Equal("red", graphic.Skeleton.Skin);
            // Switching gray swaps the graphic's material between the host's gray and normal
            // skeleton materials.
            m_Actor.SkeletonIsGray = true;
            Assert.Same(Host.SkeletonGrayMaterial, graphic.material);
            m_Actor.SkeletonIsGray = false;
            Assert.Same(Host.SkeletonMaterial, graphic.material);

            GameObject badge = ExampleHost.NewObject("Badge", Root.transform);
            BoneFollowerGraphic follower = m_Actor.SkeletonFollowerGraphic(badge, "hand");
            Assert.Equal((graphic, "hand"), (follower.SkeletonGraphic, follower.BoneName));
            // Asking again for the same object and bone returns the existing follower instead of
            // adding a second one.
            Assert.Same(follower, m_Actor.SkeletonFollowerGraphic(badge, "hand"));
        }

        [Fact]
        public void SkeletonColourReadsBackAndAlphaKeepsIt()
        {
            LoadEffect("Hero", Skeleton());
            m_Actor.SkeletonColor = new Color(1, 0, 0);
            Assert.Equal(new Color(1, 0, 0), m_Actor.SkeletonColor);
            // Setting alpha changes only the colour's alpha channel, so red stays (1, 0, 0) and
            // alpha becomes 0.5.
            m_Actor.SkeletonAlpha = 0.5f;
            Assert.Equal(new Color(1, 0, 0, 0.5f), m_Actor.SkeletonColor);
            Assert.Equal(0.5f, m_Actor.SkeletonAlpha);
        }

        [Fact]
        public void WithoutASkeletonCallsLogAnErrorAndGrayWaitsForOne()
        {
            // The error is caught by redirecting Console.Error, and the finally block restores it
            // even if an assertion throws.
            var log = new StringWriter();
            TextWriter stderr = System.Console.Error;
            System.Console.SetError(log);
            try
            {
                // With no skeleton loaded, these calls return defaults: a null animation, a white
                // colour and an alpha of 0.
                Assert.Null(m_Actor.SkeletonSetAnimation("idle"));
                Assert.Equal(Color.white, m_Actor.SkeletonColor);
                Assert.Equal(0, m_Actor.SkeletonAlpha);
                m_Actor.SkeletonIsGray = true;
            }
            finally
            {
                System.Console.SetError(stderr);
            }
            Assert.Contains("SkeletonGraphic is Null!!", log.ToString());
            // Gray set with no skeleton still reads back false.
            Assert.False(m_Actor.SkeletonIsGray);

            SkeletonGraphic graphic = LoadEffect("Hero", Skeleton()).GetComponent<SkeletonGraphic>();
            // Once a skeleton exists, gray is accepted. It is expected to carry over to a skeleton
            // loaded after DestroyEffect, which the last assertion checks.
            m_Actor.SkeletonIsGray = true;
            Assert.Same(Host.SkeletonGrayMaterial, graphic.material);
            m_Actor.DestroyEffect();
            graphic = LoadEffect("Hero", Skeleton()).GetComponent<SkeletonGraphic>();
            Assert.Same(Host.SkeletonGrayMaterial, graphic.material);
        }

        [Fact]
        public void ActorLoadsMovesPlaysAndTurnsAModel()
        {
            Host.Assets["Man"] = Model();
            Transform model = null;
            // The model handler receives the actor and the loaded model's transform.
            m_Actor.SetOnModelLoadedBeforeLoad((a, t) => model = t);
            m_Actor.LoadModel("Man");
            Host.AnswerPending();
            Assert.Same(m_Actor.CachedTran, model.parent);
            // The model's renderer takes the parent canvas's sorting layer.
            Assert.Equal("Effects", model.GetComponent<Renderer>().sortingLayerName);

            Animation animation = model.GetComponent<Animation>();
            DorsaVelActor arrived = null;
            // From the origin to (30, 40) is a distance of 50; at speed 25 that takes 2 seconds,
            // which is 20 frames of 0.1.
            m_Actor.MoveTo(model, 30, 40, 25, a => arrived = a);
            Assert.True(animation.IsPlaying("man_walk"));
            // The model faces its direction of travel: 90 degrees minus atan2(40, 30) in degrees,
            // turned about the up axis.
            Assert.Equal(Quaternion.AngleAxis(90 - Mathf.Atan2(40, 30) * Mathf.Rad2Deg, Vector3.up), model.rotation);
            RunFrames(10);
            Assert.Null(arrived);
            // After 10 of the 20 frames it is halfway, so x is 15 of 30.
            Assert.Equal(15, model.localPosition.x, 3);
            // Eleven more frames pass the 2-second mark, so the arrival callback has run and the
            // model sits exactly on the target.
            RunFrames(11);
            Assert.Same(m_Actor, arrived);
            Assert.Equal(new Vector3(30, 40), model.localPosition);

            m_Actor.MoveTo(model, 0, 0, 25, null);
            RunFrames(5);
            // Play stops the move that is under way: the position stays fixed across the next ten
            // frames.
            m_Actor.Play(model, "man_idle");
            Vector3 stopped = model.localPosition;
            RunFrames(10);
            Assert.Equal(stopped, model.localPosition);
            Assert.True(animation.IsPlaying("man_idle"));
            // Turn with 30 is expected to give 60 degrees about up, the same 90-minus-angle form
            // that MoveTo uses.
            m_Actor.Turn(model, 30);
            Assert.Equal(Quaternion.AngleAxis(60, Vector3.up), model.rotation);

            // A missing model still calls the handler, this time with a null transform.
            m_Actor.LoadModel("Missing");
            Host.AnswerPending();
            Assert.Null(model);
        }

        [Fact]
        public void ModelElementLoadsMovesPlaysTurnsAndIsDestroyed()
        {
            Host.Assets["Man"] = Model();
            DorsaVelModel element = ExampleHost.NewObject("Model", m_Canvas.CachedTran).AddComponent<DorsaVelModel>();
            Transform model = null;
            element.SetOnModelLoadedBeforeLoad((m, t) => model = t);
            // The element's own sorting, ("Top", 2), is used in place of the parent canvas's.
            element.SetEffectSortingLayer("Top", 2);
            element.LoadModel("Man");
            Host.AnswerPending();
            Assert.Same(element.CachedTran, model.parent);
            Renderer renderer = model.GetComponent<Renderer>();
            Assert.Equal(("Top", 2), (renderer.sortingLayerName, renderer.sortingOrder));

            bool arrived = false;
            element.SetSpeed(50);
            // From the origin to (0, 100) at speed 50 takes 2 seconds, which is 20 frames; 21
            // frames ensure arrival.
            element.DoTweenMoveTo(0, 100, m => arrived = true);
            Assert.True(model.GetComponent<Animation>().IsPlaying("man_walk"));
            // Heading straight along y gives 90 minus 90, so the rotation is 0 degrees.
            Assert.Equal(Quaternion.AngleAxis(0, Vector3.up), model.rotation);
            RunFrames(21);
            Assert.True(arrived);
            Assert.Equal(new Vector3(0, 100), model.localPosition);

            element.DoTweenMoveTo(0, 0, null);
            RunFrames(5);
            element.Play("man_idle");
            Vector3 stopped = model.localPosition;
            RunFrames(10);
            Assert.Equal(stopped, model.localPosition);
            Assert.True(model.GetComponent<Animation>().IsPlaying("man_idle"));
            element.Turn(0);
            // Turn with 0 is expected to give 90 degrees.
            Assert.Equal(Quaternion.AngleAxis(90, Vector3.up), model.rotation);

            // DestroyEffect runs before the answer, so the old model is destroyed and the pending
            // load attaches nothing.
            element.LoadModel("Man");
            element.DestroyEffect();
            Host.AnswerPending();
            // Compared with == so that a destroyed object counts as null.
            Assert.True(model == null);
            Assert.Equal(0, element.CachedTran.childCount);
        }
    }
}
