/*
 * Tests the widget wrappers. Modules are loaded and converted between editor and resource form,
 * and texts, textures and canvases have their properties forwarded to their components and sized.
 * Frame-sprite playback is driven frame by frame, and sliders and scrollbars are checked. Fonts,
 * sprites, assets and modules are registered on the host before the code under test looks them up
 * by name. Private fields are set by reflection where a wrapper needs its inner component or
 * flags.
 */
using DG.Tweening;
using DorsaVelExample;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DorsaVel.Tests
{
    public class WidgetTests : HostTest
    {
        /// <summary>
        /// Creates a text whose private m_FontName is the given font name, showing its own name as
        /// text.
        /// </summary>
        private DorsaVelText Text(string name, Transform parent, string fontName)
        {
            DorsaVelText text = ExampleHost.NewElement<DorsaVelText, Text>(name, parent);
            Engine.SetField(text, "m_FontName", fontName);
            text.Text = name;
            return text;
        }

        [Fact]
        public void ModuleLoadsThroughTheHostAndInitsEveryElement()
        {
            Host.Fonts["Title"] = new Font { name = "Title" };
            DorsaVelCanvas layout = Element<DorsaVelCanvas, Canvas>();
            DorsaVelText title = Text("Title", layout.CachedTran, "Title");
            title.GetComponent<Text>().color = new Color(1, 0, 0);
            DorsaVelText hidden = Text("Hidden", layout.CachedTran, "Title");
            hidden.CachedObj.SetActive(false);
            Host.Moudles["Main"] = layout.CachedObj;

            // Loading a module returns the registered object and resolves each text's font by
            // name, even for an inactive text. Each text's original colour is recorded in
            // mOrgColor.
            Assert.Same(layout.CachedObj, DorsaVelManager.LoadMoudle("Main"));
            Assert.Same(Host.Fonts["Title"], title.Font);
            Assert.Same(Host.Fonts["Title"], hidden.Font);
            Assert.Equal(new Color(1, 0, 0), title.mOrgColor);
        }

        [Fact]
        public void ModuleSavedAndLoadedAgainShowsItsTextsInTheirFonts()
        {
            Host.Fonts["Body"] = new Font { name = "Body" };
            DorsaVelCanvas layout = Element<DorsaVelCanvas, Canvas>();
            DorsaVelText dynamicText = Text("Dynamic", layout.CachedTran, "Arial");
            dynamicText.GetComponent<Text>().font = Host.Fonts["Body"];
            DorsaVelText fixedText = Text("Fixed", layout.CachedTran, "Arial");
            // A text with mIsDynamic false keeps its text through the conversion below.
            Engine.SetField(fixedText, "mIsDynamic", false);
            DorsaVelTexture texture = ExampleHost.NewElement<DorsaVelTexture, GUITexture>("Icon", layout.CachedTran);
            texture.Texture = new Texture();
            DorsaVelActor actor = ExampleHost.NewObject("Actor", layout.CachedTran).AddComponent<DorsaVelActor>();
            Host.Assets["Spark"] = ExampleHost.NewObject("Spark", null);
            actor.LoadEffect("Spark");
            Host.AnswerPending();
            Host.Moudles["Main"] = layout.CachedObj;

            // Editor form takes font names from the assigned fonts and removes the actor's loaded
            // children.
            DorsaVelManager.ToMoudleEditor(layout.CachedObj);
            Assert.Equal("Body", dynamicText.FontName);
            Assert.Equal(0, actor.CachedTran.childCount);
            actor.LoadEffect("Spark");
            Host.AnswerPending();

            // Resource form clears the dynamic text's font and text, the texture and the actor's
            // children; the fixed text keeps "Fixed".
            DorsaVelManager.ToMoudleResources(layout.CachedObj);
            Assert.Null(dynamicText.Font);
            Assert.Equal(("", "Fixed"), (dynamicText.Text, fixedText.Text));
            Assert.Null(texture.Texture);
            Assert.Equal(0, actor.CachedTran.childCount);

            // Loading the module again resolves the font from the saved name.
            DorsaVelManager.LoadMoudle("Main");
            Assert.Same(Host.Fonts["Body"], dynamicText.Font);
        }

        [Fact]
        public void TextFindsFontsFitsItsSizeTypesAndForwardsOptions()
        {
            Host.Fonts["Body"] = new Font { name = "Body" };
            DorsaVelText text = Element<DorsaVelText, Text>();
            text.FontName = "Body";
            Assert.Same(Host.Fonts["Body"], text.Font);
            text.Font = new Font { name = "Other" };
            Assert.Equal("Other", text.FontName);

            // At size 20 each character is expected to be 10 wide, so "abcd" fits to 40 x 20.
            text.FontSize = 20;
            text.Text = "abcd";
            text.SetSizeFitter();
            Assert.Equal(new Vector2(40, 20), text.SizeDelta);
            text.Text = "abcdef";
            text.SizeDelta = new Vector2(5, 5);
            // Only the height is fitted, so the width stays 5.
            text.SetSizeFitter(false, true);
            Assert.Equal(new Vector2(5, 20), text.SizeDelta);
            // A fixed height of 50 with width fitted to "abcdef" gives 60 x 50; it reuses the
            // single ContentSizeFitter.
            text.SetEventHeight(50);
            Assert.Equal(new Vector2(60, 50), text.SizeDelta);
            Assert.Single(text.CachedObj.GetComponentsInChildren<ContentSizeFitter>(true));
            // Copies of the object that call these sizing methods again must still hold only one
            // fitter each.
            DorsaVelText copy = Object.Instantiate(text.CachedObj).GetComponent<DorsaVelText>();
            copy.SetEventHeight(50);
            DorsaVelText second = Object.Instantiate(copy.CachedObj).GetComponent<DorsaVelText>();
            second.SetSizeFitter();
            Assert.Equal((1, 1), (copy.CachedObj.GetComponentsInChildren<ContentSizeFitter>(true).Length,
                second.CachedObj.GetComponentsInChildren<ContentSizeFitter>(true).Length));

            // Half of the 1-second tween passes in 5 frames, showing "He". Killing tweens on the
            // transform then freezes the text there.
            text.DOText("Hello", 1);
            RunFrames(5);
            Assert.Equal("He", text.Text);
            text.CachedTran.DOKill();
            RunFrames(10);
            Assert.Equal("He", text.Text);
            Assert.Equal("", text.GetDefaultText());
            text.Alignment = TextAnchor.LowerRight;
            Assert.Equal(TextAnchor.LowerRight, text.GetComponent<Text>().alignment);
        }

        [Fact]
        public void TextureDrawsOnlyWithATextureAndTakesItsSize()
        {
            DorsaVelTexture texture = Element<DorsaVelTexture, GUITexture>();
            GUITexture widget = texture.GetComponent<GUITexture>();
            // With no texture, nothing is drawn: there is no main texture and no material.
            Assert.Null(texture.MainTexture);
            Assert.Null(widget.materialForRendering);

            var image = new Texture { width = 64, height = 32 };
            texture.Texture = image;
            texture.UvRect = new Rect(0, 0, 0.5f, 1);
            Assert.Same(image, texture.MainTexture);
            Assert.NotNull(widget.materialForRendering);
            Assert.Equal(0.5f, widget.uvRect.width);
            // SetNativeSize takes the texture's own 64 x 32, replacing the size set by
            // SetFullSize.
            texture.SetFullSize();
            texture.SetNativeSize();
            Assert.Equal(new Vector2(64, 32), texture.CachedTran.rect.size);
        }

        [Fact]
        public void CanvasForwardsSortingGroupsSizesAndCameras()
        {
            DorsaVelEmpty parent = Element<DorsaVelEmpty, GUIEmpty>();
            parent.SizeDelta = new Vector2(300, 200);
            DorsaVelCanvas canvas = Element<DorsaVelCanvas, Canvas>(parent.CachedTran);
            Canvas widget = canvas.GetComponent<Canvas>();
            canvas.SortingLayerName = "Top";
            canvas.SortingOrder = 3;
            canvas.OverrideSorting = true;
            Assert.Equal(("Top", 3, true), (widget.sortingLayerName, widget.sortingOrder, widget.overrideSorting));

            CanvasGroup group = canvas.AddCanvasGroup();
            // A second call returns the existing group instead of adding another.
            Assert.Same(group, canvas.AddCanvasGroup());
            canvas.DelCanvasGroup();
            Assert.Null(canvas.CachedObj.GetComponent<CanvasGroup>());

            // SetFullSize on the 300 x 200 parent is expected to give 302 x 202.
            canvas.SetFullSize();
            Assert.Equal(new Vector2(302, 202), canvas.CachedTran.rect.size);
            // Outside play mode, SetNativeSize is expected to give 1280 x 720.
            Application.isPlaying = false;
            canvas.SetNativeSize();
            Assert.Equal(new Vector2(1280, 720), canvas.SizeDelta);

            Camera own = ExampleHost.NewObject("Camera", null).AddComponent<Camera>();
            canvas.RenderMode = RenderMode.WorldSpace;
            canvas.WorldCamera = own;
            Assert.Same(own, canvas.WorldCamera);
            // In overlay mode, the camera reported is the root's, not the one set for world space.
            canvas.RenderMode = RenderMode.ScreenSpaceOverlay;
            Assert.Same(Root.Camera, canvas.WorldCamera);
            Assert.Same(Root.RootCanvas, canvas.RootCanvas);
        }

        [Fact]
        public void EmptyTakesRaycastsDrawsNothingAndFillsItsParent()
        {
            DorsaVelEmpty empty = Element<DorsaVelEmpty, GUIEmpty>();
            GUIEmpty widget = empty.GetComponent<GUIEmpty>();
            Assert.True(empty.RaycastTarget);
            empty.RaycastTarget = false;
            Assert.False(widget.raycastTarget);
            Assert.Null(widget.materialForRendering);
            // SetNativeSize makes the element fill the root's size.
            empty.SetNativeSize();
            Assert.Equal(Root.Size, empty.CachedTran.rect.size);
        }

        private DorsaVelFrameSprite FrameSprite(params string[] names)
        {
            foreach (string name in names) Host.Assets[name] = new Sprite { name = name };
            // The frame sprite is added to an image element, which it drives.
            return Element<DorsaVelImage, Image>().CachedObj.AddComponent<DorsaVelFrameSprite>();
        }

        /// <summary>
        /// Runs count frames of 0.1 and records the sprite name shown after each one.
        /// </summary>
        private static string Shown(DorsaVelFrameSprite frames, int count)
        {
            string shown = "";
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame(0.1f);
                shown += frames.Target.SpriteName;
            }
            return shown;
        }

        private static DorsaVelFrameSprite.FrameSprite Frame(string name, float time)
        {
            return new DorsaVelFrameSprite.FrameSprite { spriteName = name, time = time };
        }

        [Fact]
        public void FrameSpritesShowEachNameForItsTimeInALoop()
        {
            DorsaVelFrameSprite frames = FrameSprite("a", "b", "c");
            frames.Sprites = new[] { Frame("a", 0.25f), Frame("b", 0.05f) };
            // With frames of 0.1, a shown for 0.25 and b for 0.05 give three frames of a, then one
            // of b, in a loop.
            Assert.Equal("aaabaaab", Shown(frames, 8));
            Assert.Same(Host.Assets["b"], frames.GetComponent<Image>().sprite);
            // While updating is off, the sprite stays on b.
            frames.IsUpdating = false;
            Assert.Equal("bbb", Shown(frames, 3));
            frames.IsUpdating = true;
            // Set replaces the list with one time for every name; at 0.15 each name shows for two
            // frames.
            frames.Set(new[] { "a", "b", "c" }, 0.15f);
            Assert.Equal("ccaabb", Shown(frames, 6));
        }

        [Fact]
        public void FrameSpritesPassOverEmptyNamesAndWrapAShortenedList()
        {
            DorsaVelFrameSprite frames = FrameSprite("a", "b", "c");
            // The empty-named entry is skipped.
            frames.Sprites = new[] { Frame("a", 0.25f), Frame("", 1), Frame("b", 0.05f) };
            Assert.Equal("aaaab", Shown(frames, 5));
            // A list shorter than the current position wraps, so playback continues with c.
            frames.Set(new[] { "c" }, 0.05f);
            Assert.Equal("cc", Shown(frames, 2));
        }

        [Fact]
        public void SliderAndScrollbarReachTheirComponents()
        {
            DorsaVelSlider slider = Element<DorsaVelSlider, Image>();
            Slider inner = slider.CachedObj.AddComponent<Slider>();
            Engine.SetField(slider, "m_Slider", inner);
            slider.MinValue = 10;
            slider.MaxValue = 20;
            slider.WholeNumbers = true;
            // With whole numbers on, 14.6 rounds to 15, which sits halfway between 10 and 20.
            slider.Value = 14.6f;
            Assert.Equal((15f, 0.5f), (inner.value, slider.NormalizedValue));
            // A normalized value of 2 is clamped to the maximum, 20.
            slider.NormalizedValue = 2;
            Assert.Equal(20, inner.value);
            slider.SetDirection(Slider.Direction.TopToBottom, false);
            slider.HandleRect = slider.CachedTran;
            Assert.Equal((Slider.Direction.TopToBottom, slider.CachedTran), (inner.direction, inner.handleRect));

            DorsaVelScrollbar scrollbar = Element<DorsaVelScrollbar, Image>();
            Scrollbar bar = scrollbar.CachedObj.AddComponent<Scrollbar>();
            Engine.SetField(scrollbar, "m_Scrollbar", bar);
            scrollbar.Value = 0.3f;
            scrollbar.Size = 0.5f;
            scrollbar.NumberOfSteps = 4;
            scrollbar.SetDirection(Scrollbar.Direction.BottomToTop, true);
            Assert.Equal((0.3f, 0.5f, 4, Scrollbar.Direction.BottomToTop), (bar.value, bar.size, bar.numberOfSteps, bar.direction));
        }
    }
}
