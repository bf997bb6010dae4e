/*
 * Sets up a host and drives a short session of the library on it. The host's fonts, sprites,
 * effect prefab and Main layout are filled in before DorsaVelManager.Init, because LoadMoudle and
 * every later load go through the operator stored there. The loaded module is then moved under the
 * scene's root canvas, and its effect, typed title and frame sprites are started. A loop of twenty
 * 0.1 s frames answers the host's queued loads and advances the engine, and the results are then
 * read back and printed.
 */
using System;
using System.Collections.Generic;
using DorsaVel;
using UnityEngine;
using UnityEngine.UI;

namespace DorsaVelExample
{
    /// <summary>
    /// Starts as the host: hands its operator to DorsaVelManager, loads a module, an effect, a
    /// typed text and frame sprites, runs two seconds of frames and prints what came back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new ExampleHost();
            host.Fonts["Title"] = new Font { name = "Title" };
            host.Assets["Spark"] = CreateEffect();
            string[] coins = { "coin_0", "coin_1", "coin_2" };
            foreach (string coin in coins) host.Assets[coin] = new Sprite { name = coin };
            host.Moudles["Main"] = CreateMainMoudle();
            DorsaVelRoot root = ExampleHost.CreateScene();
            // Init comes after the host's tables are filled, so the first lookups made through the
            // operator already find Title, Spark, the coin sprites and Main.
            DorsaVelManager.Init(host);

            // LoadMoudle runs OnMoudleInit on every element, so by the next lines the title is
            // expected to hold a font found by the name stored in the layout.
            GameObject moudle = DorsaVelManager.LoadMoudle("Main");
            DorsaVelManager.ChangeParent(moudle.transform, root.transform);
            // Each [0] needs at least one such component under the module; CreateMainMoudle builds
            // exactly one text, one frame sprite and one actor.
            DorsaVelText title = moudle.GetComponentsInChildren<DorsaVelText>(true)[0];
            DorsaVelActor actor = moudle.GetComponentsInChildren<DorsaVelActor>(true)[0];
            DorsaVelFrameSprite frames = moudle.GetComponentsInChildren<DorsaVelFrameSprite>(true)[0];
            Console.WriteLine("Title font back by name: " + title.Font.name);

            // The host's LoadAssetAsyn only queues the request, so nothing from this effect load
            // arrives until the loop calls AnswerPending.
            actor.LoadEffect("Spark", 4);
            title.DOText("Hello, DorsaVel", 1.5f);
            frames.Set(coins, 0.3f);
            var shown = new List<string>();
            // Twenty frames of 0.1 s give two seconds, which is longer than the 1.5 s typing
            // tween.
            for (int i = 0; i < 20; i++)
            {
                // Answering before RunFrame lets a load asked during one frame be answered before
                // the next frame runs; loads asked while answering wait for the next round,
                // because AnswerPending works on a copy of the queue.
                host.AnswerPending();
                Engine.RunFrame(0.1f);
                string name = frames.Target.SpriteName;
                // A name is added only when it differs from the last one recorded, so shown lists
                // each change of sprite once instead of once per frame.
                if (shown.Count == 0 || shown[shown.Count - 1] != name) shown.Add(name);
            }

            // Reads the actor's first child, where the effect instance is expected once its load
            // has been answered.
            Transform effect = actor.CachedTran.GetChild(0);
            Renderer renderer = effect.GetComponent<Renderer>();
            Console.WriteLine("Effect " + effect.gameObject.name + " under " + effect.parent.gameObject.name
                + ", sorting layer " + renderer.sortingLayerName + ", order " + renderer.sortingOrder);
            foreach (ParticleSystem p in effect.gameObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                Console.WriteLine("  particles: duration " + p.main.duration + ", delay " + p.main.startDelayMultiplier
                    + ", lifetime " + p.main.startLifetimeMultiplier);
            }
            Console.WriteLine("Typed text: " + title.Text);
            Console.WriteLine("Sprites shown: " + string.Join(", ", shown));
        }

        /// <summary>
        /// A prefab with a renderer and two particle systems; the longest lasts 0.5 + 1.5 s.
        /// </summary>
        static GameObject CreateEffect()
        {
            GameObject effect = ExampleHost.NewObject("Spark", null);
            effect.AddComponent<Renderer>();
            // Each row is {start delay, start lifetime} for one particle system: row 0 lasts 0.5 +
            // 1.5 = 2 s and row 1 lasts 0 + 1 = 1 s.
            float[,] timing = { { 0.5f, 1.5f }, { 0, 1 } };
            for (int i = 0; i < 2; i++)
            {
                // main is Unity's module struct, whose setters write through to the particle
                // system, so changing this local copy still changes the system.
                var main = ExampleHost.NewObject("Particles" + i, effect.transform).AddComponent<ParticleSystem>().main;
                main.duration = 2;
                main.startDelayMultiplier = timing[i, 0];
                main.startLifetimeMultiplier = timing[i, 1];
            }
            return effect;
        }

        /// <summary>
        /// The layout as it was saved: a canvas holding a text whose font is kept by name, an
        /// image for the frame sprites and an actor.
        /// </summary>
        static GameObject CreateMainMoudle()
        {
            DorsaVelCanvas canvas = ExampleHost.NewElement<DorsaVelCanvas, Canvas>("MainMoudle", null);
            // This sorting layer and order are what the effect's renderer is read for at the end.
            canvas.SortingLayerName = "Effects";
            canvas.SortingOrder = 10;
            DorsaVelText title = ExampleHost.NewElement<DorsaVelText, Text>("Title", canvas.CachedTran);
            // Only the font's name is stored, not the font itself, so the name printed later shows
            // that the font was resolved by name through the host's Fonts table.
            Engine.SetField(title, "m_FontName", "Title");
            DorsaVelImage coin = ExampleHost.NewElement<DorsaVelImage, Image>("Coin", canvas.CachedTran);
            // The frame sprite sits on the same object as the image whose sprite it changes.
            coin.CachedObj.AddComponent<DorsaVelFrameSprite>();
            ExampleHost.NewObject("Actor", canvas.CachedTran).AddComponent<DorsaVelActor>();
            return canvas.CachedObj;
        }
    }
}
