using Example;
using Template.Helpers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>Library components as a scene holds them: fields set as in the Inspector, injected by the scene's container, frames played.</summary>
    public class ComponentTests : SceneTest
    {
        DiContainer Container => scene.sceneContext.Container;
        GameState CurrentState => scene.Resolve<StateManager>().gameState;

        /// <summary>The component on an object that is set up and injected before it wakes, as a scene loads it.</summary>
        T Add<T>(System.Action<T> setUp = null, GameObject go = null) where T : Component
        {
            go ??= new GameObject(typeof(T).Name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            setUp?.Invoke(component);
            Container.InjectGameObject(go);
            go.SetActive(true);
            return component;
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Step();
        }

        [Fact]
        public void AutoScrollMovesOnlyTheAxisItIsGiven()
        {
            Start();
            var list = new GameObject("List").AddComponent<ScrollRect>();
            list.horizontalNormalizedPosition = 1f;
            scene.Get<AnimHelper>().AutoScrollRect(0f, 0.1f, list, false, false, false);
            Frames(4);
            Assert.InRange(list.horizontalNormalizedPosition, 0f, 0.9f);
            Assert.Equal(1f, list.verticalNormalizedPosition);
        }

        [Fact]
        public void AHoverBubbleTurnedOffEasesBackToItsOrigin()
        {
            Start();
            var bubble = Add<HoverBubble>(b => b.settings.activeGameStates.Add(CurrentState));
            Wait(1f);
            Assert.True(((Vector2)bubble.transform.localPosition).magnitude > 0.05f);
            bubble.Activate(false);
            Wait(2f);
            Assert.True(((Vector2)bubble.transform.localPosition).magnitude < 0.01f);
        }

        [Fact]
        public void TheRotaryFactoryMakesTurningRotaries()
        {
            Start();
            var prefab = Engine.MakePrefab(new GameObject("Rotary"));
            var settings = prefab.AddComponent<Rotary>().settings;
            settings.continuesRotation = true;
            settings.baseTurnSpeed = 90f;
            settings.activeGameStates.Add(CurrentState);
            var container = new DiContainer(Container);
            container.BindFactory<Rotary, Rotary.Factory>().FromComponentInNewPrefab(prefab);
            var rotary = container.Resolve<Rotary.Factory>().Create();
            Frames(50);
            Assert.Equal(90f, rotary.transform.eulerAngles.z, 2);
        }

        [Fact]
        public void ScrollingRowsGoBehindTheLastRowAlongTheirAxisInEveryDirection()
        {
            Start();
            foreach (var direction in new[] { Direction.up, Direction.down, Direction.left, Direction.right })
            {
                Vector2 axis = direction.ToVector2();
                var go = new GameObject("Background");
                var rows = Enumerable.Range(0, 3).Select(i => new GameObject("row" + i).transform).ToList();
                var disappearPoint = new GameObject("disappearPoint").transform;
                foreach (var t in rows.Append(disappearPoint)) t.SetParent(go.transform, false);
                for (int i = 0; i < 3; i++) rows[i].localPosition = axis * -i;
                disappearPoint.localPosition = axis * 0.5f;
                var image = rows[0].gameObject.AddComponent<Image>();
                image.sprite = Sprite.Create("row");
                var background = go.AddComponent<ScrollingBackground>();
                (background.direction, background.rows, background.images, background.disappearPoint) = (direction, rows, new List<Image> { image }, disappearPoint);
                (background.spriteRenderers, background.scrollingSpeed, background.active) = (new List<SpriteRenderer>(), 1f, true);
                // The first row passes the point on the 26th frame (0.52) and goes behind the last (-1.48).
                Frames(35);
                var positions = rows.Select(r => (Vector2)r.localPosition).OrderBy(p => p.x * axis.x + p.y * axis.y).ToList();
                foreach (var (expected, actual) in new[] { -2.3f, -1.3f, -0.3f }.Zip(positions))
                {
                    Assert.Equal(axis.x * expected, actual.x, 3);
                    Assert.Equal(axis.y * expected, actual.y, 3);
                }
                UnityEngine.Object.Destroy(go);
            }
        }

        [Fact]
        public void AnFxItemPlaysTheScaleAndRotateStepsItsManagerParses()
        {
            Start();
            var manager = Add<FxManager>();
            manager.settings = new FxManager.Settings
            {
                sizeModifier = 1f, newTweenStartString = "new", newTweenSetSeparator = '_',
                defaultItemContent = { particlePrefab = Engine.MakePrefab(new GameObject("Sparkle")) },
                defaultItemTimerSettings = { totalDuration = 5f },
                fxSets = { new FxItem.Settings { description = "cheer", textTweenSets = { "new_scale_0.5_2_2_2" }, imageTweenSets = { "new_rotate_0.5_0_0_90" } } }
            };
            manager.PlayFx("cheer");
            Wait(1f);
            var item = manager.fxItems.Single();
            Assert.Equal(2f, item.textMesh.transform.localScale.x, 3);
            Assert.Equal(90f, item.backImage.transform.eulerAngles.z, 3);
        }

        [Fact]
        public void TheHudTimerShowsTheRemainingSeconds()
        {
            OpenTask(101, 0, s => s.Get<Template.PelroNor.TimerGUI>().showValueTxt = true);
            Wait(2.1f);
            Assert.Equal("58", Text("PlayManager/playPanel/LevelGUI/TimerGUI/timerValue"));
        }

        [Fact]
        public void BlinkEffectHidesItsGraphicsInEachBlinkAndShowsThemWhenDisabled()
        {
            Start();
            var star = new GameObject("Star");
            var image = star.AddComponent<Image>();
            var blink = Add<BlinkEffect>(b => b.blinkSettings = new BlinkSettings { blinkStartDelay = 0.1f, blinkTimes = 2, blinkInterDelay = 0.2f }, star);
            var seen = new List<bool>();
            foreach (var frames in new[] { 2, 5, 5, 5 })
            {
                Frames(frames);
                seen.Add(image.enabled);
            }
            Assert.Equal(new[] { true, false, true, false }, seen);
            blink.enabled = false;
            Assert.True(image.enabled);
        }

        [Fact]
        public void TheKeyboardPanelMovesUpWhileOneOfItsFieldsIsFocused()
        {
            Start();
            var panel = new GameObject("Panel").transform;
            panel.position = new Vector3(0, -100, 0);
            var open = new GameObject("PanelOpen").transform;
            open.position = new Vector3(0, 300, 0);
            var field = new GameObject("Field").AddComponent<TMP_InputField>();
            Add<InputFieldKeyboard>(k => (k.panelTransform, k.panelOpen, k.inputFields) = (panel, open, new List<TMP_InputField> { field }));
            field.Select();
            Engine.Step();
            Assert.Equal(300f, panel.position.y);
            EventSystem.current.SetSelectedGameObject(null);
            Engine.Step();
            Assert.Equal(-100f, panel.position.y);
        }

        [Fact]
        public void GameInfoReadsTheEntriesOfTheChosenLanguage()
        {
            Start();
            Assert.Equal("Quiz course", scene.Resolve<GameInfo>().ReturnEntry("title"));
        }

        [Fact]
        public void CharacterGeneratorDrawsLettersByTheirFrequency()
        {
            Assert.True(char.IsLetter(CharacterGenerator.RandomCharacter()));
            Assert.Equal(127, CharacterGenerator.characterPool.Count(c => c == 'e'));
        }

        [Fact]
        public void AVideoPanelPlaysItsClipToTheEndWithItsProgressBarThenOffersReplay()
        {
            Start();
            var go = new GameObject("VideoPanel");
            go.SetActive(false);
            var player = go.AddComponent<VideoPlayer>();
            player.targetTexture = new RenderTexture();
            var panel = go.AddComponent<VideoPanel>();
            // The panel's parts are children holding their own components, filled as the Inspector would.
            T Part<T>(string field, string reference, Component value) where T : Component
            {
                var part = new GameObject(field);
                part.transform.SetParent(go.transform, false);
                var component = part.AddComponent<T>();
                GameScene.SetField(panel, field, component);
                GameScene.SetField(component, reference, value);
                return GameScene.Fill(component);
            }
            var window = Part<VideoButtonBar>("UIWindow", "videoPanel", panel);
            Part<VideoButtonBar>("UIFullscreen", "videoPanel", panel);
            var progressBar = Part<VideoProgressBar>("progressBar", "videoPlayer", player);
            GameScene.SetField(panel, "videoPlayer", player);
            GameScene.Fill(panel);
            bool ended = false;
            panel.onVideoEnd.AddListener(() => ended = true);
            go.SetActive(true);
            panel.PlayClip(new VideoClip { frameCount = 50 });
            Frames(25);
            Assert.Equal(0.5f, ((RectTransform)GameScene.GetField(progressBar, "fillRect")).anchorMax.x, 1);
            Frames(30);
            Assert.True(ended);
            Assert.True(((Button)GameScene.GetField(window, "replayButton")).gameObject.activeSelf);
            Assert.False(((Button)GameScene.GetField(window, "pauseButton")).gameObject.activeSelf);
        }
    }
}
