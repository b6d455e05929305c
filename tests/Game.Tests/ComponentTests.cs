/*
 * Builds library components the way a scene holds them and checks how they behave frame by frame.
 * Most tests call Start, create objects by hand and set fields as the Inspector would, either
 * directly or by name through GameScene.SetField. They add each component through Add, so Zenject
 * injection happens before Awake runs. Time moves on either through Frames, which steps the engine
 * a given number of times, or through Wait for a span of seconds; the assertions then read
 * transforms, texts and flags. Components that only act in listed game states get the scene's
 * current state added, so they run.
 */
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
        /// <summary>
        /// The scene's Zenject container, used to inject hand-built objects and as the parent of
        /// child containers.
        /// </summary>
        DiContainer Container => scene.sceneContext.Container;
        /// <summary>
        /// The state the state manager is in now; tests add it to a component's active states so
        /// the component works in the running scene.
        /// </summary>
        GameState CurrentState => scene.Resolve<StateManager>().gameState;

        /// <summary>The component on an object that is set up and injected before it wakes, as a scene loads it.</summary>
        T Add<T>(System.Action<T> setUp = null, GameObject go = null) where T : Component
        {
            go ??= new GameObject(typeof(T).Name);
            // The object stays inactive so that Awake and OnEnable do not run before setUp has
            // filled fields and the container has injected them; turning it on afterwards runs
            // them with everything in place.
            go.SetActive(false);
            var component = go.AddComponent<T>();
            setUp?.Invoke(component);
            Container.InjectGameObject(go);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// Advances a fixed number of engine steps, for assertions that depend on a count of frames
        /// rather than on elapsed seconds.
        /// </summary>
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
            // Scrolls from 1 towards 0; after four frames the horizontal value must have left 1,
            // while the vertical value must still be 1.
            scene.Get<AnimHelper>().AutoScrollRect(0f, 0.1f, list, false, false, false);
            Frames(4);
            Assert.InRange(list.horizontalNormalizedPosition, 0f, 0.9f);
            Assert.Equal(1f, list.verticalNormalizedPosition);
        }

        [Fact]
        public void AHoverBubbleTurnedOffEasesBackToItsOrigin()
        {
            Start();
            // The bubble's own state list gets the current state so it moves; one second later it
            // must be more than 0.05 from its origin, and two seconds after Activate(false) within
            // 0.01 of it.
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
            // A child container holds the factory binding, so the scene's container does not get
            // it; after 50 frames the created rotary's z angle must read 90 to two decimals.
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
            // Each direction gets a fresh background: three rows spaced one unit apart going back
            // along the axis, and a disappear point half a unit ahead of the first.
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
                // Rows are sorted by their distance along the axis, so one expected list serves
                // all four directions once multiplied by the axis; for example, with an axis of
                // (0, 1) the rearmost row must sit at y -2.3.
                var positions = rows.Select(r => (Vector2)r.localPosition).OrderBy(p => p.x * axis.x + p.y * axis.y).ToList();
                foreach (var (expected, actual) in new[] { -2.3f, -1.3f, -0.3f }.Zip(positions))
                {
                    Assert.Equal(axis.x * expected, actual.x, 3);
                    Assert.Equal(axis.y * expected, actual.y, 3);
                }
                // Destroyed so the next direction's rows do not share the scene with this one.
                UnityEngine.Object.Destroy(go);
            }
        }

        [Fact]
        public void AnFxItemPlaysTheFirstStepOfEachSetOnceAndReadsInlineNumbersInAnyCulture()
        {
            Start();
            var manager = Add<FxManager>();
            // Text plays the 'grow' and 'turn' sets. The image plays a set written inline that
            // starts with the 'new' marker and is split on '_': rotate, 0.5, then angles 0, 0, 90.
            manager.settings = new FxManager.Settings
            {
                sizeModifier = 1f, newTweenStartString = "new", newTweenSetSeparator = '_',
                defaultItemContent = { particlePrefab = Engine.MakePrefab(new GameObject("Sparkle")) },
                defaultItemTimerSettings = { totalDuration = 5f },
                tweenSets =
                {
                    new TweenSet("grow", new List<TweenStep> { new TweenStep("scale", 0.5f, new[] { 2f, 2f, 2f }) }),
                    new TweenSet("turn", new List<TweenStep> { new TweenStep("rotate", 0.5f, new[] { 0f, 0f, 90f }), new TweenStep("rotate", 0.5f, new[] { 0f, 0f, 45f }) })
                },
                fxSets = { new FxItem.Settings { description = "cheer", textTweenSets = { "grow", "turn" }, imageTweenSets = { "new_rotate_0.5_0_0_90" } } }
            };
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // German culture writes decimals with a comma, so reading the inline 0.5 here shows
            // whether numbers are parsed the same in any culture; the finally block restores the
            // previous culture for the tests that follow.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                manager.PlayFx("cheer");
                Wait(1f);
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            // Playing the effect once must have made exactly one item.
            var item = manager.fxItems.Single();
            Assert.Equal(2f, item.textMesh.transform.localScale.x, 3);
            // 'turn' holds two steps; a rotation of 90 shows that only its first step ran, since
            // the 45 step would have changed it.
            Assert.Equal(90f, item.textMesh.transform.eulerAngles.z, 3);
            Assert.Equal(90f, item.backImage.transform.eulerAngles.z, 3);
            // A set with no steps is passed; the test only requires that this call completes
            // without throwing.
            item.PlayTweenStep(item.transform, new List<TweenSet> { new TweenSet() });
        }

        [Fact]
        public void ATypedFxMessageStaysShownWhileItFadesOut()
        {
            Start();
            var manager = Add<FxManager>();
            // The message fades over a full second and is destroyed at two seconds, so at 1.2
            // seconds it is mid fade, after the half-second typing has finished.
            manager.settings = new FxManager.Settings
            {
                sizeModifier = 1f,
                defaultItemContent = { message = "Well done", particlePrefab = Engine.MakePrefab(new GameObject("Sparkle")) },
                defaultItemTimerSettings = { totalDuration = 1f, mesageFadeDuration = 1f, destroyDelay = 2f },
                fxSets = { new FxItem.Settings { description = "typed", typeWriteSettings = { enable = true, duration = 0.5f } } }
            };
            manager.PlayFx("typed");
            Wait(1.2f);
            // The whole message must still be in the text while it fades.
            Assert.Equal("Well done", manager.fxItems.Single().textMesh.text);
        }

        [Fact]
        public void TheHudTimerShowsTheRemainingSeconds()
        {
            // The timer's value text is turned on before the task scene is used.
            OpenTask(101, 0, s => s.Get<Template.PelroNor.TimerGUI>().showValueTxt = true);
            // Waiting slightly past two seconds keeps the reading away from the instant the shown
            // whole second changes.
            Wait(2.1f);
            Assert.Equal("58", Text("PlayManager/playPanel/LevelGUI/TimerGUI/timerValue"));
        }

        [Fact]
        public void BlinkEffectHidesItsGraphicsInEachBlinkAndShowsThemWhenDisabled()
        {
            Start();
            var star = new GameObject("Star");
            var image = star.AddComponent<Image>();
            // Blinking is added to the object that already holds the Image, so that image is the
            // graphic it toggles.
            var blink = Add<BlinkEffect>(b => b.blinkSettings = new BlinkSettings { blinkStartDelay = 0.1f, blinkTimes = 2, blinkInterDelay = 0.2f }, star);
            var seen = new List<bool>();
            // Visibility is sampled after each group of frames: before the start delay ends and
            // then across the two blinks, expecting shown, hidden, shown, hidden.
            foreach (var frames in new[] { 2, 5, 5, 5 })
            {
                Frames(frames);
                seen.Add(image.enabled);
            }
            Assert.Equal(new[] { true, false, true, false }, seen);
            // Disabling the component must show the image at once, even though the last sample
            // found it hidden.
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
            // The panel rests at y -100 and the open marker sits at y 300; selecting the listed
            // field must move the panel to the marker within one step, and clearing the selection
            // must send it back.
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
            // The scene's chosen language supplies the value read for the 'title' key.
            Assert.Equal("Quiz course", scene.Resolve<GameInfo>().ReturnEntry("title"));
        }

        [Fact]
        public void CharacterGeneratorDrawsLettersByTheirFrequency()
        {
            // Needs no scene, since both members are used on the type itself; the pool repeats
            // letters by weight, and the test pins how many times 'e' appears.
            Assert.True(char.IsLetter(CharacterGenerator.RandomCharacter()));
            Assert.Equal(127, CharacterGenerator.characterPool.Count(c => c == 'e'));
        }

        [Fact]
        public void AVideoPanelPlaysItsClipToTheEndWithItsProgressBarThenOffersReplay()
        {
            Start();
            var go = new GameObject("VideoPanel");
            // Built inactive so the panel, its parts and their references are all filled before
            // anything wakes.
            go.SetActive(false);
            var player = go.AddComponent<VideoPlayer>();
            player.targetTexture = new RenderTexture();
            var panel = go.AddComponent<VideoPanel>();
            // The panel's parts are children holding their own components, filled as the Inspector would.
            T Part<T>(string field, string reference, Component value) where T : Component
            {
                // Each part becomes a child named after the panel field it fills, and its
                // component gets a back reference, to the panel or the player, under the given
                // field name.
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
            // The clip has 50 frames, so half the bar after 25 steps holds only if each step moves
            // the clip one frame; 30 more steps run past the end.
            panel.PlayClip(new VideoClip { frameCount = 50 });
            Frames(25);
            Assert.Equal(0.5f, ((RectTransform)GameScene.GetField(progressBar, "fillRect")).anchorMax.x, 1);
            Frames(30);
            Assert.True(ended);
            // At the end the window's bar offers replay and hides pause.
            Assert.True(((Button)GameScene.GetField(window, "replayButton")).gameObject.activeSelf);
            Assert.False(((Button)GameScene.GetField(window, "pauseButton")).gameObject.activeSelf);
            // Playing by a string must switch the player's source to a URL.
            panel.PlayClip("file:///intro.mp4");
            Assert.Equal(VideoSource.Url, player.source);
        }

        [Fact]
        public void AmbientStartedWhileEffectsAreOffStaysSilent()
        {
            Start();
            var audio = scene.Get<AudioManager>();
            audio.soundSettings.effectsOn = false;
            // A clip loaded from resources is listed under 'wind' so the call finds it; with
            // effects off, the ambient source must still be silent one step later.
            audio.soundSettings.ambientClips.Add(new ClipSet { description = "wind", clip = Resources.Load<AudioClip>("Game/Sounds/click") });
            audio.SelectAndStartAmbient(false, "wind");
            Engine.Step();
            Assert.False(audio.ambientSource.isPlaying);
        }

        [Fact]
        public void TheAvatarPanelShowsEachPageOfTheSortedList()
        {
            Start();
            var panel = scene.Get<AvatarPanel>();
            // With two items per page, the first page must show ids 1 and 2 and the next page only
            // 3.
            panel.settings.itemsPerPage = 2;
            panel.CreateAvatars(scene.Resolve<Template.PelroNor.AvatarManager>().ReturnAvatarItems());
            panel.InitAvatarList(panel.avatarItems.ToList());
            panel.CreatePageItems(0);
            Assert.Equal(new[] { 1, 2 }, panel.avatarItems.Select(a => a.settings.id));
            panel.NextPageButtonClicked();
            Assert.Equal(new[] { 3 }, panel.avatarItems.Select(a => a.settings.id));
        }

        [Fact]
        public void ADropdownItemPlacedInTheSceneReportsItsClick()
        {
            Start();
            var list = new GameObject("List");
            // The list stays inactive while its item and fields are put in place, so the dropdown
            // only wakes once the item sits under its parent; selecting that only item must report
            // index 0.
            list.SetActive(false);
            var item = GameScene.Child<CustomDropdownItem>(GameScene.Child(list, "items"), "item");
            var dropdown = list.AddComponent<CustomDropdownList>();
            (dropdown.itemParent, dropdown.itemOverlay, dropdown.onItemSelected) = (item.transform.parent.gameObject, GameScene.Child(list, "overlay"), new UnityEngine.Events.UnityEvent<int>());
            int picked = -1;
            dropdown.onItemSelected.AddListener(i => picked = i);
            list.SetActive(true);
            item.Selected();
            Assert.Equal(0, picked);
        }

        /// <summary>
        /// Object handed to every drag item as its reporter; its method of that name does nothing
        /// when called.
        /// </summary>
        class DropReporter : MonoBehaviour
        {
            void DragHandlerOnEndDrag(PointerEventData data) { }
        }

        [Fact]
        public void ZonesKeepDroppedItemsSwapThemBackDraggableAndSendBackAnItemFromOutsideAFullZone()
        {
            Start();
            var board = new GameObject("Board");
            // Two source slots each hold one item, the target slot holds a label child first, and
            // the pool item starts outside any zone.
            GameObject source = GameScene.Child(board, "source"), target = GameScene.Child(board, "target"), pool = GameScene.Child(board, "pool");
            GameObject s0 = GameScene.Child(source, "s0"), s1 = GameScene.Child(source, "s1"), t0 = GameScene.Child(target, "t0");
            GameScene.Child(t0, "label");
            var reporter = new GameObject("Reporter").AddComponent<DropReporter>().gameObject;
            DragHandler Item(string name, GameObject parent)
            {
                var go = GameScene.Child(parent, name);
                go.AddComponent<Image>();
                var item = go.AddComponent<DragHandler>();
                (item.canvasGroup, item.reporter, item.active, item.settings.autoReturnToStartParent) = (go.AddComponent<CanvasGroup>(), reporter, true, true);
                return item;
            }
            DragHandler a = Item("a", s0), b = Item("b", s1), c = Item("c", pool);
            // Source and target zones are set up with different flags, then every zone is made
            // active and one step lets them start.
            var manager = Add<DropZoneManager>(m => (m.settings.autoControl, m.sourceParent, m.targetParent) = (true, source.transform, target.transform));
            manager.SetupSourceZones(ZoneType.Source, true, true);
            manager.SetupTargetZones(ZoneType.Target, false, true);
            foreach (var zone in board.GetComponentsInChildren<DropZone>()) zone.active = true;
            Engine.Step();

            // Dropping a into the empty target puts it after the label, at sibling index 1.
            Commands.Drag("Board/source/s0/a", "Board/target/t0");
            Assert.Equal((t0.transform, 1), (a.transform.parent, a.transform.GetSiblingIndex()));
            // Dropping b onto the target that holds a swaps them: a goes to b's old slot and is
            // draggable again, while b is disabled in the target.
            Commands.Drag("Board/source/s1/b", "Board/target/t0");
            Assert.Equal((s1.transform, true, false), (a.transform.parent, a.enabled, b.enabled));
            // c comes from outside any zone and the target is full, so c goes back to the pool and
            // the target keeps b.
            Commands.Drag("Board/pool/c", "Board/target/t0");
            Assert.Equal((pool.transform, b), (c.transform.parent, t0.GetComponent<DropZone>().childDragHandler));
            // s0 emptied when a left it, so c can be dropped there.
            Commands.Drag("Board/pool/c", "Board/source/s0");
            Assert.Equal(s0.transform, c.transform.parent);
        }

        [Fact]
        public void TheFillEdgeMarkerSitsAtTheFilledEndOfItsBar()
        {
            Start();
            var bar = new GameObject("Bar");
            var image = bar.AddComponent<Image>();
            // The bar is 200 wide and a quarter filled; with the default centred pivot its left
            // end is at -100, so the filled end lies 0.25 × 200 = 50 further, at x -50, while y
            // keeps the bar's 40.
            var rect = (RectTransform)bar.transform;
            (rect.position, rect.anchoredPosition, rect.sizeDelta, image.fillAmount) = (new Vector3(0, 500, 0), new Vector2(0, 40), new Vector2(200, 20), 0.25f);
            var edge = Add<FillImageEdge>(e => (e.image, e.enable) = (image, true));
            Engine.Step();
            Assert.Equal(new Vector2(-50, 40), ((RectTransform)edge.transform).anchoredPosition);
        }

        [Fact]
        public async System.Threading.Tasks.Task ListHelpersShuffleLongListsAndDrawNothingWhenNothingIsAsked()
        {
            var list = Enumerable.Range(0, 300).ToList();
            // The shuffle runs on another task with a ten-second limit, so a shuffle that never
            // returns fails the test instead of hanging it; afterwards the list must hold the same
            // 300 numbers.
            var shuffle = System.Threading.Tasks.Task.Run(() => list.Shuffle());
            Assert.Same(shuffle, await System.Threading.Tasks.Task.WhenAny(shuffle, System.Threading.Tasks.Task.Delay(10000)));
            Assert.Equal(Enumerable.Range(0, 300), list.OrderBy(i => i));
            // Asking for zero items, or for three from an empty list, must give an empty result.
            Assert.Empty(new List<int> { 1, 2 }.GetRandomItems(0));
            Assert.Empty(new List<int>().GetRandomItems(3));
        }

        [Fact]
        public void LocalizationComponentsSetASpriteRenderersSpriteAndALegacyTextsText()
        {
            Start();
            var flag = new GameObject("Flag").AddComponent<SpriteRenderer>();
            var english = Sprite.Create("flag-en");
            // The sprite component gets an English image set and must put that sprite on the
            // renderer of the same object.
            Add<LocalizationSprite>(l => l.imageSets.Add(new LocalizationSprite.LocaleImageSet { language = "en", sprite = english }), flag.gameObject);
            var label = new GameObject("Label").AddComponent<Text>();
            // The text component loads on awake and runs at start; after one step the legacy Text
            // must read Yes for the key 'confirm'.
            Add<LocalizationText>(l => (l.localeKey, l.loadOn, l.executeOrder, l.finalText) = ("confirm", ExecuteOrder.awake, ExecuteOrder.start, ""), label.gameObject);
            Engine.Step();
            Assert.Equal(english, flag.sprite);
            Assert.Equal("Yes", label.text);
        }

        [Fact]
        public void APlaceholderChildLeavesTheParentItJoined()
        {
            var parent = new GameObject("Parent").AddComponent<PlaceHolderParent>();
            parent.InitChildren();
            var child = new GameObject("Child").AddComponent<PlaceHolderChild>();
            child.AddToParent(parent);
            // After leaving the parent and one step, the parent's list must be empty and the child
            // destroyed, which Unity's equality reports as null.
            child.RemoveFromParent();
            Engine.Step();
            Assert.Empty(parent.placeHolderChildren);
            Assert.True(child == null);
        }

        [Fact]
        public void PongMovesItsTargetOnlyAlongTheChosenAxis()
        {
            Start();
            var paddle = new GameObject("Paddle").transform;
            paddle.localPosition = new Vector3(0, 5, 0);
            // Horizontal orientation with a range of 10; after five frames x must have grown while
            // y stays at 5.
            Add<PongPosition>(p =>
            {
                (p.targetTransform, p.settings.range, p.settings.incement, p.settings.orientation) = (paddle, 10f, 0.05f, Orientation.horizontal);
                p.settings.activeGameStates.Add(CurrentState);
            });
            Frames(5);
            Assert.True(paddle.localPosition.x > 0);
            Assert.Equal(5f, paddle.localPosition.y);
        }

        [Fact]
        public void ASpriteOutlineKeepsTheColorItIsGiven()
        {
            var go = new GameObject("Star");
            // Kept inactive so the outline's Awake does not run; Init alone must set the colour
            // that GetColor returns.
            go.SetActive(false);
            var outline = go.AddComponent<SpriteOutline>();
            outline.Init(new SpriteOutline.Settings { outlineColor = Color.red, maxOutlineAlpha = 1f });
            Assert.Equal(Color.red, outline.GetColor());
        }

        [Fact]
        public void ATeleportForAParentlessObjectTurnsItsTriggersBackOn()
        {
            Start();
            var destination = new GameObject("Destination").AddComponent<Collider2D>();
            var pad = new GameObject("Pad").AddComponent<Collider2D>();
            // The pad detects objects tagged Player and is set to teleport their parent, which the
            // ball lacks; the trigger message is sent directly, not through physics, and after the
            // 0.1 delay both colliders must be triggers again.
            Add<Teleport>(t => (t.destination, t.detectionTag, t.detectAndTeleportParent, t.teleportDelay) = (destination.transform, "Player", true, 0.1f), pad.gameObject);
            var ball = new GameObject("Ball") { tag = "Player" }.AddComponent<Collider2D>();
            pad.SendMessage("OnTriggerEnter2D", ball);
            Wait(0.5f);
            Assert.True(pad.isTrigger && destination.isTrigger);
        }

        [Fact]
        public void AFadeInIsNotEndedByTheFadeOutBeforeIt()
        {
            Start();
            var go = new GameObject("Fade");
            var image = GameScene.Child<Image>(go, "image");
            bool fadedOut = false;
            // Each fade lasts one second; a fade-out is started, and half way through a fade-in is
            // asked for.
            var fade = Add<FadeImage>(f => (f.settings, f.onFadeOutCompleted) = (new FadeImage.Settings(1f, 1f), new UnityEngine.Events.UnityEvent()), go);
            fade.onFadeOutCompleted.AddListener(() => fadedOut = true);
            fade.ShowImageFaded(false);
            Wait(0.5f);
            fade.ShowImageFaded(true);
            // After 0.7 more seconds the image must be shown, and the earlier fade-out must never
            // have reported completion.
            Wait(0.7f);
            Assert.True(image.gameObject.activeSelf);
            Assert.False(fadedOut);
        }

        [Fact]
        public void AnInfoTextPlayedAgainMidMoveEndsWhereTheLastPlayGoes()
        {
            Start();
            var enter = new GameObject("Enter").transform;
            enter.position = new Vector3(0, 100, 0);
            var exit = new GameObject("Exit").transform;
            exit.position = new Vector3(0, -100, 0);
            // Enter takes one second and exit half a second; the exit play starts 0.2 seconds into
            // the enter, and 1.5 seconds later the text must rest at the exit point's y -100.
            var info = Add<EnterExitTxtAnimation>(a => (a.enterPoint, a.exitPoint, a.settings) = (enter, exit, new EnterExitTxtAnimation.Settings { enterDuration = 1f, exitDuration = 0.5f }));
            info.PlayAnimation(true);
            Wait(0.2f);
            info.PlayAnimation(false);
            Wait(1.5f);
            Assert.Equal(-100f, info.transform.position.y, 3);
        }

        [Fact]
        public void AHamburgerMenuHiddenMidToggleOpensOnTheNextToggle()
        {
            Start();
            var menu = new GameObject("Menu");
            var button = menu.AddComponent<Button>();
            var nested = GameScene.Child(menu, "nested");
            var buttons = new[] { GameScene.Child(nested, "n0"), GameScene.Child(nested, "n1") };
            var targets = new GameObject("targets");
            GameScene.Child(targets, "t0").transform.position = new Vector3(0, 50, 0);
            GameScene.Child(targets, "t1").transform.position = new Vector3(0, 100, 0);
            var hamburger = Add<HamburgerButton>(h =>
            {
                // Private fields are set by name: the parents of the nested buttons and of their
                // targets, an empty list for each, the button and a half-second duration.
                foreach (var (field, value) in new (string, object)[] { ("nestedObjectsParent", nested.transform), ("targetPositionsParent", targets.transform),
                    ("nestedObjects", new List<Transform>()), ("targetPositions", new List<Transform>()), ("selectable", button), ("settings", new HamburgerButton.Settings { duration = 0.5f }) })
                    GameScene.SetField(h, field, value);
            }, menu);
            // Toggling starts the opening; five frames in, the menu is hidden and shown again,
            // which must leave the button clickable.
            hamburger.Toggle();
            Frames(5);
            hamburger.Show(false);
            hamburger.Show(true);
            Assert.True(button.interactable);
            // The next toggle must open the menu fully: after a second every nested button is
            // active and n1 rests at target t1's y 100.
            hamburger.Toggle();
            Wait(1f);
            Assert.All(buttons, b => Assert.True(b.activeSelf));
            Assert.Equal(100f, buttons[1].transform.position.y, 3);
        }

        [Fact]
        public void AScrollStoppedByHidingItOpensOnTheNextToggle()
        {
            Start();
            var image = new GameObject("Scroll").AddComponent<Image>();
            image.fillAmount = 0;
            var scroll = Add<ScrollGUI>(s =>
            {
                (s.leftTopPanel, s.settings.openSpeed) = (image, 1f);
                s.settings.activeStates.Add(CurrentState);
            }, image.gameObject);
            // Opening at speed 1 is cut off 0.3 seconds in by turning the object off and on; the
            // next toggle must still open it within 1.5 seconds.
            scroll.Toggle(0, true);
            Wait(0.3f);
            image.gameObject.SetActive(false);
            image.gameObject.SetActive(true);
            scroll.Toggle(0, true);
            Wait(1.5f);
            Assert.True(scroll.IsOpen());
        }

        [Fact]
        public void ACountUpTimerReportsTheSecondsPassed()
        {
            Start();
            // Counts up with an empty interval event; 3.05 seconds passes the third second by a
            // small margin, so the string must read 00:03.
            var timer = Add<Template.Helpers.Timer>(t => (t.countDown, t.IntervalEvents) = (false, new UnityEngine.Events.UnityEvent()));
            timer.StartTimer();
            Wait(3.05f);
            Assert.Equal("00:03", timer.TimePassedString(0));
        }

        [Fact]
        public void ShakesStayAroundTheCameraAndTheObjectWhereTheyStand()
        {
            Start();
            var helper = scene.Get<AnimHelper>();
            var parent = new GameObject("Parent");
            // Camera and box are children with their own local positions; on each of ten steps,
            // each must stay within 3 units of where it stood in x and y.
            var camera = GameScene.Child<Camera>(parent, "Camera");
            camera.transform.localPosition = new Vector3(100, 50, -10);
            var box = GameScene.Child(parent, "Box").transform;
            box.localPosition = new Vector3(-100, 50, 0);
            helper.ShakeCamera(0, camera, 1f, 1f, 2f);
            helper.ShakeTransform(box, 1f, 1f, 2f);
            for (int i = 0; i < 10; i++)
            {
                Engine.Step();
                Assert.InRange(Vector2.Distance(camera.transform.localPosition, new Vector2(100, 50)), 0f, 3f);
                Assert.InRange(Vector2.Distance(box.localPosition, new Vector2(-100, 50)), 0f, 3f);
            }
        }
    }
}
