using System;
using DorsaVel;
using DorsaVelExample;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene, one clock and one input, as the engine does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorsaVel.Tests
{
    /// <summary>
    /// Each test plays the host: the example's operator handed to DorsaVelManager and a fresh
    /// root canvas, destroyed after the test.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly ExampleHost Host = new ExampleHost();
        protected readonly DorsaVelRoot Root;

        protected HostTest()
        {
            Application.isPlaying = true;
            Input.touches = new Touch[0];
            Root = ExampleHost.CreateScene();
            DorsaVelManager.Init(Host);
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(Root.gameObject);
        }

        protected T Element<T, TWidget>(Transform parent = null) where T : DorsaVelRect, new() where TWidget : Component, new()
        {
            return ExampleHost.NewElement<T, TWidget>(typeof(T).Name, parent != null ? parent : Root.transform);
        }

        protected static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Engine.RunFrame(0.1f);
        }
    }
}
