// The sample scenes, built as a Unity scene file would hold them: Serialized.Set stands in for the scene's
// deserialization of [SerializeField] fields. Scene 0 "Boot" holds the managers; the chosen sample's scenes follow.
using System;
using System.Collections.Generic;
using System.Linq;
using Seldalia.AppCommon.AutoVisibility;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.LanguageSetting;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.MouseUI;
using Seldalia.AppCommon.Pagination;
using Seldalia.AppCommon.PlatformCanvasScale;
using Seldalia.AppCommon.PurchaseCheck;
using Seldalia.AppCommon.Sample;
using Seldalia.AppCommon.SamplePlatformCanvasScale;
using Seldalia.AppCommon.SampleSystemRestrict;
using Seldalia.AppCommon.SceneLoad;
using Seldalia.AppCommon.ScreenMode;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.SystemRestrict;
using Seldalia.AppCommon.UserInput;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the contents of each scene as object trees and fills the components' serialized
    /// fields by name through Set, the way a scene file would. Boot registers scene 0 (the
    /// managers) and the chosen sample's scenes, loads scene 0 and runs a frame. It then loads the
    /// sample scene, through SceneLoadManager or directly, and runs frames until IsEntered holds or
    /// 600 frames pass. The builders run only when Player loads their scene, so the static fields
    /// they fill (dialog loader, scene-load fade, purchase component) stay null until then. Boot
    /// relies on them afterwards to check readiness and to start the purchase check.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Program accepts only these names. Each one has a case in RegisterSampleScenes; a name
        /// missing there would register no sample scene but still load index 1.
        /// </summary>
        public static readonly string[] Names =
        {
            "localize", "dialog", "input", "psinput", "language", "artwork", "sceneload", "mouseui", "canvasscale",
            "systemrestrict", "screenmode", "purchase"
        };

        /// <summary>
        /// Build index under which the language sample registers its scene. Boot loads whichever
        /// index RegisterSampleScenes returns.
        /// </summary>
        private const int LanguageScene = 3;

        /// <summary>
        /// Set by Boot before any builder runs; BuildBoot reads it to choose the art layout asset.
        /// </summary>
        private static string sample;
        /// <summary>
        /// Filled by BuildCommonDialogManager and read by IsEntered, so it is null until scene 0
        /// has been built.
        /// </summary>
        private static CommonDialogMasterDataLoader dialogLoader;
        /// <summary>
        /// The black scene-load cover's fade, built in BuildSceneLoadManager; IsEntered waits for
        /// it to finish.
        /// </summary>
        private static UIFadeController sceneLoadFade;
        /// <summary>
        /// Set only by the purchase sample's scene builder, and used by Boot after the wait loop.
        /// </summary>
        private static SteamPurchaseConfirmation purchase;

        /// <summary>
        /// Starts the player on the boot scene and enters the sample, as an app's boot does.
        /// </summary>
        public static void Boot(string sampleName)
        {
            // Must be set before the scenes are registered and loaded, because the builders read
            // it when they run.
            sample = sampleName;
            Player.Start();
            Player.RegisterScene(0, "Boot", BuildBoot);
            // The sample scenes are registered before any load, so the index returned here already
            // exists when it is loaded.
            var index = RegisterSampleScenes();
            Player.LoadFirstScene(0);
            // One frame runs on the boot scene before the manager singletons are used below.
            Player.RunFrame();

            // These four managers each got their managerUICanvas in BuildBoot.
            SingletonMonoBehaviour<UserInputManager>.Instance.UpdateManagerUICanvas();
            SingletonMonoBehaviour<CommonDialogManager>.Instance.UpdateManagerUICanvas();
            SingletonMonoBehaviour<SceneLoadManager>.Instance.UpdateManagerUICanvas();
            SingletonMonoBehaviour<MouseUIManager>.Instance.UpdateManagerUICanvas();

            // These three samples enter through SceneLoadManager, which owns the scene-load fade;
            // the rest load the scene directly.
            if (sample == "language" || sample == "artwork" || sample == "sceneload")
            {
                SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadScene(index);
            }
            else
            {
                SceneManager.LoadScene(index);
            }

            // The boot waits until the sample scene is in and faded in and the dialog data has loaded.
            for (var frame = 0; frame < 600 && !IsEntered(index); frame++)
            {
                // Each frame may finish loading, fading or reading data. After 600 frames Boot
                // goes on even if the scene never became ready.
                Player.RunFrame();
            }

            if (sample == "purchase")
            {
                // purchase was filled by the Purchase scene's builder, which ran when that scene
                // loaded.
                purchase.PurchaseConfirmation();
            }
        }

        private static bool IsEntered(int index)
        {
            // All four must hold: the sample scene is active, the dialog master data is loaded,
            // and the scene-load fade has completed and is no longer showing.
            return SceneManager.GetActiveScene().buildIndex == index && dialogLoader.MasterData != null &&
                   sceneLoadFade.IsFadeCompleted && !sceneLoadFade.IsShowing();
        }

        private static int RegisterSampleScenes()
        {
            // Samples with a single scene use index 1, break, and reach the final return. The
            // language, artwork and sceneload cases return their own indices early.
            switch (sample)
            {
                case "language":
                    Player.RegisterScene(LanguageScene, "LanguageSetting", BuildLanguage);
                    return LanguageScene;
                case "artwork":
                    Player.RegisterScene(SceneIndex.Artwork, "Artwork", BuildArtwork);
                    return SceneIndex.Artwork;
                case "sceneload":
                    // The sceneload sample registers two scenes and enters the first. Each gets a
                    // canvas root whose controller has sceneCanvas set by BuildSceneRoot.
                    Player.RegisterScene(SceneIndex.Artwork, "Artwork", () => BuildSceneRoot<SampleSceneLoadController1>("SceneLoadSample1"));
                    Player.RegisterScene(SceneIndex.StreamingDisplay, "StreamingDisplay", () => BuildSceneRoot<SampleSceneLoadController2>("SceneLoadSample2"));
                    return SceneIndex.Artwork;
                case "localize":
                    Player.RegisterScene(1, "Localize", BuildLocalize);
                    break;
                case "dialog":
                    // These samples' scenes hold only one object carrying the sample controller,
                    // with nothing else built around it.
                    Player.RegisterScene(1, "Dialog", () => new GameObject("SampleCommonDialogController").AddComponent<SampleCommonDialogController>());
                    break;
                case "input":
                    Player.RegisterScene(1, "Input", () => new GameObject("SampleInputController").AddComponent<SampleInputController>());
                    break;
                case "psinput":
                    Player.RegisterScene(1, "PSInput", () => new GameObject("SamplePSInputController").AddComponent<SamplePSInputController>());
                    break;
                case "mouseui":
                    Player.RegisterScene(1, "MouseUI", () => new GameObject("SampleMouseUIController").AddComponent<SampleMouseUIController>());
                    break;
                case "canvasscale":
                    Player.RegisterScene(1, "CanvasScale", () =>
                    {
                        var canvas = CanvasRoot("CanvasScaleSample");
                        var controller = canvas.gameObject.AddComponent<SamplePlatformCanvasScaleController>();
                        // The controller writes to a Text centred on the canvas, 1200 by 100.
                        Set(controller, "deviceNameText", Label(Node("DeviceNameText", canvas.transform, 0, 0, 1200, 100)));
                    });
                    break;
                case "systemrestrict":
                    Player.RegisterScene(1, "SystemRestrict", () =>
                    {
                        var canvas = CanvasRoot("SystemRestrictSample");
                        var restrict = canvas.gameObject.AddComponent<SampleSystemRestrict>();
                        // Same shape as the canvas-scale scene: one canvas, the sample component
                        // and a Text for its output.
                        Set(restrict, "platformText", Label(Node("PlatformText", canvas.transform, 0, 0, 1200, 200)));
                    });
                    break;
                case "screenmode":
                    Player.RegisterScene(1, "ScreenMode", BuildScreenMode);
                    break;
                case "purchase":
                    Player.RegisterScene(1, "Purchase", () =>
                    {
                        purchase = new GameObject("SteamPurchaseConfirmation").AddComponent<SteamPurchaseConfirmation>();
                        Set(purchase, "appId", 480u);
                    });
                    break;
            }
            return 1;
        }

        // ---- Scene 0: the boot objects, each on its own tree ----

        private static void BuildBoot()
        {
            // DontDestroyOnLoad keeps the EventSystem alive across the sample scene loads; no
            // other boot object is marked that way in this method.
            var eventSystem = new GameObject("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            UnityEngine.Object.DontDestroyOnLoad(eventSystem);

            new GameObject("CoroutineInsteadManager").AddComponent<CoroutineInsteadManager>();

            var paths = new GameObject("SampleAssetPathController").AddComponent<SampleAssetPathController>();
            Set(paths, "targetUISpriteAtlas", Atlas("UIAtlas"));
            Set(paths, "targetInputKeySpriteAtlas", Atlas("KeyGuideAtlas"));
            Set(paths, "targetArtSpriteAtlas", Atlas("ArtAtlas_000"));
            // Only the localize sample gets a SampleScriptableObject as its art layout; every
            // other sample gets the pagination art layout.
            Set(paths, "targetArtScriptableObject", sample == "localize"
                ? Asset<SampleScriptableObject>("SampleArtLayout")
                : Asset<PaginationArtImageMasterData>("ArtPageLayout"));
            Set(paths, "targetCreditSpriteAtlas", Atlas("CreditAtlas_000"));
            Set(paths, "targetCreditScriptableObject", Asset<PaginationArtImageMasterData>("CreditPageLayout"));
            Set(paths, "targetDialogInfoScriptableObject", Asset<CommonDialogInfoMasterData>("CommonDialogInfo"));

            var localizeCanvas = CanvasRoot("SampleLocalizeController");
            var localize = localizeCanvas.gameObject.AddComponent<SampleLocalizeController>();
            // The boot's localize controller targets French and shows its result in a 400-by-60
            // label near the canvas's top-left corner.
            Set(localize, "targetLocalizeLanguege", LocalizeLanguage.French);
            Set(localize, "localizeText", Label(Node("LanguageLabel", localizeCanvas.transform, -760, 500, 400, 60)));

            // The managers are built in this order. Boot later calls UpdateManagerUICanvas on four
            // of them.
            BuildPlatformCanvasScaleManager();
            new GameObject("SystemRestrictManager").AddComponent<SystemRestrictManager>();
            BuildUserInputManager();
            BuildCommonDialogManager();
            BuildSceneLoadManager();
            BuildMouseUIManager();
        }

        private static void BuildPlatformCanvasScaleManager()
        {
            // The root carries a RectTransform, so Node can place its children under it.
            var root = new GameObject("PlatformCanvasScaleManager", typeof(RectTransform));
            var output = Node("OutputCanvas", root.transform, 0, 0, 1920, 1080);
            output.AddComponent<Canvas>();
            var scaler = output.AddComponent<CanvasScaler>();
            // The output canvas works at a 1920-by-1080 reference, while the render texture and
            // raw image are 3840 by 2160, twice that in each dimension.
            scaler.referenceResolution = new Vector2(1920, 1080);
            var screenTexture = new RenderTexture(3840, 2160, 24);
            var rawImage = Node("ScreenRawImage", output.transform, 0, 0, 3840, 2160);
            rawImage.AddComponent<RawImage>().texture = screenTexture;
            var camera = new GameObject("MainCamera");
            // The camera is not given a RectTransform. It only has to sit under the manager root
            // and is handed over as mainCamera.
            camera.transform.SetParent(root.transform);

            var manager = root.AddComponent<PlatformCanvasScaleManager>();
            Set(manager, "outputCanvasScaler", scaler);
            Set(manager, "screenRenderTexture", screenTexture);
            Set(manager, "rawImageCanvasRectTransform", rawImage.GetComponent<RectTransform>());
            Set(manager, "mainCamera", camera.AddComponent<Camera>());
        }

        private static void BuildUserInputManager()
        {
            var canvas = CanvasRoot("UserInputManager");
            var manager = canvas.gameObject.AddComponent<UserInputManager>();

            // The asset is created in code with a single "UI" map holding one action for each
            // entry of Program.Actions. No bindings are added, so input enters only through the
            // Player calls in Program.
            var actions = ScriptableObject.CreateInstance<InputActionAsset>();
            actions.name = "UIInputActions";
            var map = actions.AddActionMap("UI");
            foreach (var action in Program.Actions)
            {
                map.AddAction(action);
            }

            var guide = Node("KeyGuide", canvas.transform, 0, -480, 1920, 120);
            var guideImage = Img(guide, "KeyGuide");
            // The key guide starts at alpha 0 and fades in and out over 0.3 seconds, with a
            // hideTime of 5.
            var guideVisibility = Visibility<UIAutoVisibility>(guide, Fade(guide, 0), 0.3f, 5f);

            Set(manager, "managerUICanvas", canvas);
            Set(manager, "inputActionAsset", actions);
            Set(manager, "keyGuideImage", guideImage);
            Set(manager, "keyGuideVisibility", guideVisibility);
        }

        private static void BuildCommonDialogManager()
        {
            var canvas = CanvasRoot("CommonDialogManager");
            // Kept in the static field as well as given to the manager, because IsEntered polls
            // its MasterData.
            dialogLoader = canvas.gameObject.AddComponent<CommonDialogMasterDataLoader>();
            var manager = canvas.gameObject.AddComponent<CommonDialogManager>();

            var dialog = Node("CommonDialog", canvas.transform, 0, 0, 1920, 1080);
            // The dialog's CanvasGroup starts at alpha 0, so the dialog is invisible until the
            // manager fades it in.
            var fade = Fade(dialog, 0);
            var inputViewer = dialog.AddComponent<CommonDialogInputViewer>();

            var viewObject = Node("CommonDialogView", dialog.transform, 0, 0, 1920, 1080);
            var view = viewObject.AddComponent<CommonDialogView>();

            var background = Node("DialogBackground", viewObject.transform, 0, 0, 1200, 600);
            var backgroundImage = Img(background, null);
            var backgroundViewer = background.AddComponent<CommonDialogBackgroundViewer>();
            Set(backgroundViewer, "backgroundImage", backgroundImage);
            Set(backgroundViewer, "smallBackgroundSprite", new Sprite("DialogBackground_Small"));
            Set(backgroundViewer, "largeBackgroundSprite", new Sprite("DialogBackground_Large"));

            var content = Node("DialogContent", viewObject.transform, 0, 60, 1000, 300);
            var contentImage = Img(content, null);
            var contentText = content.AddComponent<LocalizedUIImage>();
            Set(contentText, "targetImage", contentImage);
            // Set to false so the content image's localized sprite is not loaded in Start.
            Set(contentText, "isLoadInStart", false);

            // A zero-size parent for the dialog buttons; the cursor is its first child.
            var buttons = Node("DialogButtons", viewObject.transform, 0, 0, 0, 0);
            var cursor = Node("DialogCursor", buttons.transform, 0, 0, 320, 100);
            Set(inputViewer, "cursorImage", Img(cursor, "DialogCursor"));

            // The prefab has no RectTransform of its own, so one is added before the Image. The
            // view receives the prefab's CommonDialogButton as prefabDialogButton.
            var prefab = Player.CreatePrefab("DialogButton");
            var prefabRect = prefab.AddComponent<RectTransform>();
            Img(prefab, "DialogButton");
            var prefabButton = prefab.AddComponent<Button>();
            var prefabTrigger = prefab.AddComponent<EventTrigger>();
            var dialogButton = prefab.AddComponent<CommonDialogButton>();
            Set(dialogButton, "targetButton", prefabButton);
            Set(dialogButton, "targetRectTransform", prefabRect);
            Set(dialogButton, "targetEventTrigger", prefabTrigger);

            Set(view, "targetContentTextImage", contentText);
            Set(view, "targetParentTransform", buttons.transform);
            Set(view, "prefabDialogButton", dialogButton);
            Set(view, "backgroundViewer", backgroundViewer);
            // The view is deactivated only after all its fields are wired.
            viewObject.SetActive(false);

            Set(manager, "managerUICanvas", canvas);
            Set(manager, "fadeInTime", 0.3f);
            Set(manager, "fadeOutTime", 0.3f);
            Set(manager, "targetUIFadeController", fade);
            Set(manager, "targetCommonDialogView", view);
            Set(manager, "targetCommonDialogInputViewer", inputViewer);
            Set(manager, "dialogInfoMasterDataLoader", dialogLoader);
        }

        private static void BuildSceneLoadManager()
        {
            var canvas = CanvasRoot("SceneLoadManager");
            var manager = canvas.gameObject.AddComponent<SceneLoadManager>();
            var cover = Node("SceneLoadFade", canvas.transform, 0, 0, 1920, 1080);
            var coverImage = Img(cover, null);
            // A black full-canvas cover with raycastTarget off, so pointer clicks are not stopped
            // by the cover.
            coverImage.color = Color.black;
            coverImage.raycastTarget = false;
            // Starts at alpha 0 and is kept for IsEntered.
            sceneLoadFade = Fade(cover, 0);

            Set(manager, "managerUICanvas", canvas);
            Set(manager, "targetFadeController", sceneLoadFade);
            Set(manager, "fadeTime", 0.3f);
        }

        private static void BuildMouseUIManager()
        {
            var canvas = CanvasRoot("MouseUIManager");
            var manager = canvas.gameObject.AddComponent<MouseUIManager>();
            var scrollButtons = canvas.gameObject.AddComponent<PaginationScrollButtonViewer>();

            // With width 120, x = -900 spans -960 to -840 and x = 900 spans 840 to 960, so the
            // panels sit on the edges of the 1920-wide canvas.
            var left = SideUI("LeftSideUI", canvas.transform, -900);
            var right = SideUI("RightSideUI", canvas.transform, 900);

            var back = Node("BackToTopButton", left.transform, 0, 450, 100, 100);
            Img(back, "BackToTop");
            var backButton = back.AddComponent<Button>();
            // Placed at the top of the left panel, 450 above its centre.
            var backToTop = back.AddComponent<BackToTopSceneButton>();
            Set(backToTop, "targetButton", backButton);

            var prev = ArrowButton("PrevPageButton", left.transform);
            var next = ArrowButton("NextPageButton", right.transform);
            // The CanvasGroups come from ArrowButton. They have no UIFadeController, unlike those
            // made by Fade.
            Set(scrollButtons, "nextButtonCanvasGroup", next.GetComponent<CanvasGroup>());
            Set(scrollButtons, "prevButtonCanvasGroup", prev.GetComponent<CanvasGroup>());
            Set(scrollButtons, "nextPageUIButton", next);
            Set(scrollButtons, "prevPageUIButton", prev);

            Set(manager, "managerUICanvas", canvas);
            Set(manager, "leftSideUIAutoVibibirity", left);
            Set(manager, "rightSideUIAutoVibibirity", right);
            Set(manager, "backToTopSceneButton", backToTop);
            Set(manager, "scrollButtonViewer", scrollButtons);
        }

        private static UIAutoVisibilityEventTrigger SideUI(string name, Transform parent, float x)
        {
            var side = Node(name, parent, x, 0, 120, 1080);
            Img(side, name);
            var trigger = side.AddComponent<EventTrigger>();
            // The side panels start at alpha 0 and hide after 3 seconds. Their EventTrigger is
            // handed to the visibility component as targetEventTrigger.
            var visibility = Visibility<UIAutoVisibilityEventTrigger>(side, Fade(side, 0), 0.3f, 3f);
            Set(visibility, "targetEventTrigger", trigger);
            return visibility;
        }

        private static Button ArrowButton(string name, Transform parent)
        {
            var arrow = Node(name, parent, 0, 0, 100, 200);
            Img(arrow, name);
            // A bare CanvasGroup at its default alpha; the scroll-button viewer drives it
            // directly.
            arrow.AddComponent<CanvasGroup>();
            return arrow.AddComponent<Button>();
        }

        // ---- The sample scenes ----

        private static void BuildLocalize()
        {
            var canvas = CanvasRoot("LocalizeCanvas");

            var title = Node("TitleImage", canvas.transform, 0, 300, 800, 200);
            // These sprites name the atlas they come from, unlike the other Img calls, which leave
            // the atlas null.
            var titleImage = Img(title, "Title", "UIAtlas");
            Set(title.AddComponent<LocalizedUIImage>(), "targetImage", titleImage);

            var art = Node("MasterDataImage", canvas.transform, 0, -150, 800, 450);
            var artImage = Img(art, "Art_0_1", "ArtAtlas_000");
            // The art image is driven by the sample's master-data image component rather than
            // LocalizedUIImage.
            Set(art.AddComponent<SampleLocalizeMasterDataImage>(), "targetImage", artImage);
        }

        private static void BuildScreenMode()
        {
            var canvas = CanvasRoot("ScreenModeCanvas");
            var scaler = canvas.gameObject.AddComponent<CanvasScaler>();
            // This canvas's scaler works at 3840 by 2160, the render texture size, not 1920 by
            // 1080.
            scaler.referenceResolution = new Vector2(3840, 2160);
            var changer = canvas.gameObject.AddComponent<ScreenModeChanger>();
            Set(changer, "targetCanvasScaler", scaler);

            // The button's persistent OnClick listener, as the scene file holds it.
            var buttonObject = Node("ScreenModeButton", canvas.transform, 0, 0, 400, 100);
            Img(buttonObject, "ScreenModeButton");
            // The listener calls ChangeScreenMode on the same canvas's ScreenModeChanger, so a
            // click command on ScreenModeButton reaches it.
            buttonObject.AddComponent<Button>().onClick.AddListener(changer.ChangeScreenMode);
        }

        private static void BuildLanguage()
        {
            var canvas = CanvasRoot("LanguageSettingCanvas");
            var scene = canvas.gameObject.AddComponent<SampleLanguageSettingController>();

            var screen = Node("LanguageSetting", canvas.transform, 0, 0, 1920, 1080);
            var fade = Fade(screen, 0);
            var inputViewer = screen.AddComponent<LanguageButtonListInputViewer>();
            var list = screen.AddComponent<LanguageButtonListViewer>();
            var controller = screen.AddComponent<LanguageSettingController>();

            // Every LocalizeLanguage value except None gets a button, in declaration order.
            var languages = ((LocalizeLanguage[])Enum.GetValues(typeof(LocalizeLanguage)))
                .Where(language => language != LocalizeLanguage.None).ToArray();
            var cells = new List<LanguageButtonListCellViewer>();
            for (var i = 0; i < languages.Length; i++)
            {
                var language = languages[i];
                // Two columns of 7.
                var cellObject = Node("LanguageButton_" + language, screen.transform, -300 + 600 * (i / 7), 300 - 100 * (i % 7), 500, 80);
                Img(cellObject, "LanguageButton");
                var button = cellObject.AddComponent<Button>();
                var cell = cellObject.AddComponent<LanguageButtonListCellViewer>();
                Set(cell, "targetButton", button);
                // The cursor is slightly larger (520 by 100) than the 500-by-80 button it
                // surrounds.
                Set(cell, "cursorImage", Img(Node("Cursor_" + language, cellObject.transform, 0, 0, 520, 100), "LanguageCursor"));
                Set(cell, "targetTextImage", Img(Node("Text_" + language, cellObject.transform, 40, 0, 400, 60), "Language_" + language));
                // The selected and not-selected sprite names differ only by the "_Selected"
                // suffix; the text image starts on the not-selected one.
                Set(cell, "selectedTextSprite", new Sprite("Language_" + language + "_Selected"));
                Set(cell, "notSelectedTextSprite", new Sprite("Language_" + language));
                Set(cell, "radioButtonImage", Img(Node("Radio_" + language, cellObject.transform, -210, 0, 40, 40), "Radio"));
                Set(cell, "targetLocalizeLanguege", language);
                cells.Add(cell);
            }

            var close = Node("CloseButton", screen.transform, 860, 460, 100, 100);
            Img(close, "CloseButton");
            // Buttons are handed over in the order the languages were listed.
            Set(list, "languageButtonArray", cells.ToArray());
            Set(list, "closeButton", close.AddComponent<Button>());

            Set(controller, "languageButtonListInputViewer", inputViewer);
            Set(controller, "languageButtonListViewer", list);
            Set(controller, "fadeInTime", 0.3f);
            Set(controller, "fadeOutTime", 0.3f);
            Set(controller, "targetUIFadeController", fade);

            // The scene controller gets the canvas and the language controller; the controller
            // gets the viewers, the fade and fade times of 0.3 seconds.
            Set(scene, "sceneCanvas", canvas);
            Set(scene, "languageSettingController", controller);
        }

        private static void BuildArtwork()
        {
            var canvas = CanvasRoot("ArtworkCanvas");
            var scene = canvas.gameObject.AddComponent<SampleLocalStorageController>();

            var pagination = Node("Pagination", canvas.transform, 0, 0, 1920, 1080);
            var loader = pagination.AddComponent<PaginationArtImageMasterDataLoader>();
            var controller = pagination.AddComponent<PaginationController>();

            var scrollObject = Node("ArtScrollViewer", pagination.transform, 0, 0, 1920, 1080);
            var artViewer = scrollObject.AddComponent<PaginationArtImageViewer>();
            var scrollViewer = scrollObject.AddComponent<PaginationScrollViewer>();
            var background = Node("PaginationBackground", scrollObject.transform, 0, 0, 1920, 1080);
            var container = Node("ArtContainer", scrollObject.transform, 0, 0, 1920, 1080);

            // Three background slots, each deactivated right after it is built and given to the
            // art viewer as backgroundArtImages.
            var slots = new LocalizedArtImage[3];
            for (var i = 0; i < slots.Length; i++)
            {
                slots[i] = ArtImage(Node("BackgroundSlot" + (i + 1), container.transform), false);
                slots[i].gameObject.SetActive(false);
            }

            // The cursor lies in the container, so it scrolls with the pages.
            var cursorObject = Node("ArtCursorViewer", container.transform);
            // The cursor starts at alpha 0, with 0.2-second fades and a hideTime of 5.
            var cursorVisibility = Visibility<UIAutoVisibility>(cursorObject, Fade(cursorObject, 0), 0.2f, 5f);
            var cursorViewer = cursorObject.AddComponent<PaginationCursorViewer>();
            Set(cursorViewer, "cursorArtImage", ArtImage(Node("ArtCursor", cursorObject.transform), false));
            Set(cursorViewer, "cursorUIAutoVisibility", cursorVisibility);
            Set(cursorViewer, "fadeInTimeForPad", 0.2f);
            Set(cursorViewer, "fadeOutTimeForPad", 0.3f);
            Set(cursorViewer, "fadeTimeForMouse", 0.2f);

            var inputViewer = Node("ArtImageInputViewer", pagination.transform).AddComponent<PaginationArtImageInputViewer>();
            // The input viewer and the cursor viewer share one visibility component.
            Set(inputViewer, "cursorUIAutoVisibility", cursorVisibility);

            Set(artViewer, "targetContainerTransform", container.transform);
            // Prefab images get a Button, unlike the slots, the cursor and the close-up image.
            Set(artViewer, "targetArtImagePrefab", ArtImage(Player.CreatePrefab("ArtImage"), true));
            Set(artViewer, "targetCloseUpViewer", BuildCloseUp(canvas.transform));
            Set(artViewer, "backgroundArtImages", slots);

            Set(scrollViewer, "targetContainerRectTransform", container.GetComponent<RectTransform>());
            Set(scrollViewer, "targetArtImageViewer", artViewer);
            Set(scrollViewer, "targetBackgroundImage", Img(background, "PaginationBackground"));

            Set(controller, "thisRectTransform", pagination.GetComponent<RectTransform>());
            Set(controller, "targetPaginationScrollViewer", scrollViewer);
            Set(controller, "targetArtImageMasterDataLoader", loader);
            Set(controller, "targetArtImageInputViewer", inputViewer);
            Set(controller, "cursorViewer", cursorViewer);
            // Each page move takes 0.5 seconds.
            Set(controller, "paginationTime", 0.5f);

            Set(scene, "sceneCanvas", canvas);
            // The local-storage data object is created here and passed in.
            Set(scene, "targetLocalStorageData", new SampleLocalStorageData());
            Set(scene, "paginationController", controller);
        }

        private static PaginationCloseUpViewer BuildCloseUp(Transform parent)
        {
            var closeUp = Node("CloseUpViewer", parent, 0, 0, 1920, 1080);
            var viewport = Node("CloseUpViewport", closeUp.transform, 0, 0, 1920, 1080);
            var content = Node("CloseUpContent", viewport.transform, 0, 0, 1920, 1080);
            var image = ArtImage(Node("CloseUpImage", content.transform), false);

            // The ScrollRect gets the viewport and content made above. The close-up viewer also
            // receives the content as targetContainerRectTransform.
            var scrollRect = closeUp.AddComponent<ScrollRect>();
            scrollRect.viewport = viewport.GetComponent<RectTransform>();
            scrollRect.content = content.GetComponent<RectTransform>();
            var inputViewer = closeUp.AddComponent<PaginationCloseUpInputViewer>();
            // The close-up viewer starts at alpha 0 and is deactivated at the end of the builder.
            var fade = Fade(closeUp, 0);
            var viewer = closeUp.AddComponent<PaginationCloseUpViewer>();

            var guide = Node("CloseUpGuide", closeUp.transform, 0, -450, 600, 100);
            var guideImage = Img(guide, "ScrollGuide_Mouse");
            // The guide starts showing the mouse sprite. The guide viewer holds the Xbox and
            // PlayStation sprites to swap in.
            var guideVisibility = Visibility<UIAutoVisibility>(guide, Fade(guide, 0), 0.3f, 3f);
            var guideViewer = guide.AddComponent<PaginationCloseUpGuideViewer>();
            Set(guideViewer, "mouseScrollGuideUISprite", new Sprite("ScrollGuide_Mouse"));
            Set(guideViewer, "xboxScrollGuideUISprite", new Sprite("ScrollGuide_Xbox"));
            Set(guideViewer, "playStationScrollGuideUISprite", new Sprite("ScrollGuide_PlayStation"));
            Set(guideViewer, "targetScrollGuideUIImage", guideImage);
            Set(guideViewer, "targetScrollGuideUIVisibility", guideVisibility);

            var hide = Node("CloseUpHideButton", closeUp.transform, 860, 460, 100, 100);
            Img(hide, "CloseUpHideButton");
            var hideButton = hide.AddComponent<Button>();
            // The hide button fades like the guide: 0.3-second fades and a hideTime of 3.
            var hideVisibility = Visibility<UIAutoVisibility>(hide, Fade(hide, 0), 0.3f, 3f);
            var hideButtonViewer = hide.AddComponent<PaginationCloseUpHideButton>();
            Set(hideButtonViewer, "hideButton", hideButton);
            Set(hideButtonViewer, "hideButtonVisibility", hideVisibility);

            Set(viewer, "fadeInTime", 0.3f);
            Set(viewer, "fadeOutTime", 0.3f);
            // Speed used by the close-up viewer when it scrolls the content.
            Set(viewer, "scrollMoveSpeed", 3f);
            Set(viewer, "targetScrollRect", scrollRect);
            Set(viewer, "targetContainerRectTransform", content.GetComponent<RectTransform>());
            Set(viewer, "targetUIFadeController", fade);
            Set(viewer, "targetArtImage", image);
            Set(viewer, "targetPaginationCloseUpInputViewer", inputViewer);
            Set(viewer, "targetCloseUpGuideViewer", guideViewer);
            Set(viewer, "closeUpHideButton", hideButtonViewer);
            closeUp.SetActive(false);
            return viewer;
        }

        /// <summary>
        /// A gallery image: LocalizedArtImage with its Image, PaginationAdjustedArtImage and fade (and Button).
        /// </summary>
        private static LocalizedArtImage ArtImage(GameObject imageObject, bool withButton)
        {
            // Objects from Node already have a RectTransform, but prefabs from Player.CreatePrefab
            // do not, so one is added only when missing.
            var rect = imageObject.GetComponent<RectTransform>();
            if (rect == null)
            {
                rect = imageObject.AddComponent<RectTransform>();
            }
            var image = imageObject.AddComponent<Image>();
            var adjusted = imageObject.AddComponent<PaginationAdjustedArtImage>();
            // Alpha 1, unlike every other Fade call here, so art images start fully visible.
            var fade = Fade(imageObject, 1);
            var art = imageObject.AddComponent<LocalizedArtImage>();
            Set(adjusted, "targetRectTransform", rect);
            Set(art, "targetImage", image);
            Set(art, "targetAdjustedArtImage", adjusted);
            Set(art, "targetUIFadeController", fade);
            if (withButton)
            {
                Set(art, "uiButton", imageObject.AddComponent<Button>());
            }
            return art;
        }

        // ---- Building helpers ----

        private static T Set<T>(T target, string field, object value)
        {
            // Writes the named serialized field through Serialized.Set and returns the same
            // target.
            Serialized.Set(target, field, value);
            return target;
        }

        private static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float width = 0, float height = 0)
        {
            var node = new GameObject(name, typeof(RectTransform));
            // With a null parent, the node stays a root, as CanvasRoot needs.
            if (parent != null)
            {
                node.transform.SetParent(parent);
            }
            var rect = node.GetComponent<RectTransform>();
            // Position is relative to the parent, and sizeDelta carries width and height. Calls
            // without sizes give a zero-size node at the parent's origin.
            rect.localPosition = new Vector3(x, y, 0);
            rect.sizeDelta = new Vector2(width, height);
            return node;
        }

        private static Canvas CanvasRoot(string name)
        {
            // Every canvas root is 1920 by 1080 at the origin with no parent.
            return Node(name, null, 0, 0, 1920, 1080).AddComponent<Canvas>();
        }

        private static void BuildSceneRoot<T>(string name) where T : ABaseScene
        {
            var canvas = CanvasRoot(name);
            Set(canvas.gameObject.AddComponent<T>(), "sceneCanvas", canvas);
        }

        private static Image Img(GameObject imageObject, string spriteName, string atlasName = null)
        {
            var image = imageObject.AddComponent<Image>();
            // A null sprite name leaves the Image without a sprite, as the dialog background and
            // content and the black cover need.
            if (spriteName != null)
            {
                image.sprite = new Sprite(spriteName, atlasName);
            }
            return image;
        }

        private static Text Label(GameObject textObject)
        {
            return textObject.AddComponent<Text>();
        }

        private static UIFadeController Fade(GameObject fadeObject, float alpha)
        {
            var group = fadeObject.AddComponent<CanvasGroup>();
            group.alpha = alpha;
            var fade = fadeObject.AddComponent<UIFadeController>();
            Set(fade, "fadeCanvasGroup", group);
            // A linear curve from (0, 0) to (1, 1), so the alpha changes at a constant rate over
            // the fade time.
            Set(fade, "fadeAnimationCurve", AnimationCurve.Linear(0, 0, 1, 1));
            return fade;
        }

        private static T Visibility<T>(GameObject visibilityObject, UIFadeController fade, float fadeTime, float hideTime)
            where T : UIAutoVisibility
        {
            var visibility = visibilityObject.AddComponent<T>();
            Set(visibility, "targetUIFadeController", fade);
            // The same time is used for fading in and out; only hideTime is set separately.
            Set(visibility, "fadeInTime", fadeTime);
            Set(visibility, "fadeOutTime", fadeTime);
            Set(visibility, "hideTime", hideTime);
            return visibility;
        }

        private static SpriteAtlas Atlas(string name)
        {
            // The atlas is created empty and only given the name its owner field expects.
            var atlas = new SpriteAtlas();
            atlas.name = name;
            return atlas;
        }

        private static T Asset<T>(string name) where T : ScriptableObject
        {
            // Created through CreateInstance, as ScriptableObjects must be, and named after the
            // asset it plays.
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }
    }
}
