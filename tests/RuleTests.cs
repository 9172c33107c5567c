/*
 * In-process tests of single library rules, each on a fresh player loop with its own PlayerPrefs
 * file from LoopTest, except the two plain classes that need no player. They cover fade timing,
 * shared asset loading with reference counts and cancellation, asset path building, local storage
 * defaults, mapping the culture to a language, device detection, stack order, singleton survival
 * across a scene load, and a missing dialog type. Await runs frames until a task ends, and
 * time-based checks advance the loop with Player.RunFor.
 */
using System;
using System.Globalization;
using System.Threading;
using Seldalia.AppCommon.AssetLoader;
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.Fade;
using Seldalia.AppCommon.Localize;
using Seldalia.AppCommon.LocalStorage;
using Seldalia.AppCommon.Pagination;
using Seldalia.AppCommon.RuntimeDevice;
using Seldalia.AppCommon.Sample;
using Seldalia.AppCommon.System;
using Seldalia.AppCommon.UserData;
using Seldalia.AppCommon.UserInput;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.U2D;
using Xunit;

namespace Seldalia.AppCommon.Tests
{
    public class UIFadeControllerTests : LoopTest
    {
        /// <summary>
        /// The serialized fields are set directly. The linear 0→1 curve makes alpha follow the
        /// elapsed share of the fade time.
        /// </summary>
        private static (UIFadeController Fade, CanvasGroup Group) NewFade()
        {
            var fade = Add<UIFadeController>("Fade");
            var group = fade.gameObject.AddComponent<CanvasGroup>();
            group.alpha = 0;
            Serialized.Set(fade, "fadeCanvasGroup", group);
            Serialized.Set(fade, "fadeAnimationCurve", AnimationCurve.Linear(0, 0, 1, 1));
            return (fade, group);
        }

        [Fact]
        public void FadeInReachesFullAlphaAfterItsGameTimeAndNotBefore()
        {
            var (fade, group) = NewFade();
            fade.StartCoroutine(fade.FadeIn(0.5f));

            Player.RunFor(0.4f);
            // After 0.4 s of a 0.5 s fade, the linear curve gives 0.8. The 0.7–0.9 range leaves
            // room for frame steps.
            Assert.InRange(group.alpha, 0.7f, 0.9f);
            Assert.False(fade.IsFadeCompleted);
            Assert.False(group.interactable);

            // The total reaches exactly 0.5 s, so alpha must be exactly 1, and only now do
            // completion and interactable turn true.
            Player.RunFor(0.1f);
            Assert.Equal(1f, group.alpha);
            Assert.True(fade.IsFadeCompleted);
            Assert.True(group.interactable);
        }

        [Fact]
        public void ZeroTimeFadeJumpsToTheCurveEndWithoutTouchingInteractable()
        {
            var (fade, group) = NewFade();
            group.interactable = false;

            // Alpha is checked with no frame run, so a zero or negative time must reach the curve
            // end right when the coroutine starts.
            fade.StartCoroutine(fade.FadeIn(0));
            Assert.Equal(1f, group.alpha);
            fade.StartCoroutine(fade.FadeOut(-1));
            Assert.Equal(0f, group.alpha);

            Assert.True(fade.IsFadeCompleted);
            Assert.False(group.interactable);
        }
    }

    public class AssetLoadManagerTests : LoopTest
    {
        private const string AtlasPath = "UsingMipMaps/KeyGuide/Thai/KeyGuideAtlas";

        /// <summary>
        /// Reference count trace: two loads give 2, a removal gives 1 and keeps the asset, a load
        /// gives 2, two removals give 0 and free it, so the next load makes a new object.
        /// </summary>
        [Fact]
        public void LoadsOfOnePathShareOneAssetUntilTheLastReferenceIsRemoved()
        {
            var manager = AssetLoadManager.Instance;
            var first = Await(manager.LoadAsset<SpriteAtlas>(AtlasPath));
            var second = Await(manager.LoadAsset<SpriteAtlas>(AtlasPath));
            Assert.NotNull(first);
            Assert.Same(first, second);

            manager.RemoveAssetReference(AtlasPath);
            Assert.Same(first, Await(manager.LoadAsset<SpriteAtlas>(AtlasPath)));

            manager.RemoveAssetReference(AtlasPath);
            manager.RemoveAssetReference(AtlasPath);
            var reloaded = Await(manager.LoadAsset<SpriteAtlas>(AtlasPath));
            Assert.NotSame(first, reloaded);
            manager.RemoveAssetReference(AtlasPath);
        }

        [Fact]
        public void CancelledLoadsGiveNullAndKeepTheCountBalanced()
        {
            var manager = AssetLoadManager.Instance;
            // A token already cancelled yields null at once, and a token cancelled during the load
            // yields null too.
            Assert.Null(Await(manager.LoadAsset<SpriteAtlas>(AtlasPath, new CancellationToken(true))));

            var cancel = new CancellationTokenSource();
            var cancelled = manager.LoadAsset<SpriteAtlas>(AtlasPath, cancel.Token);
            cancel.Cancel();
            Assert.Null(Await(cancelled));

            // Had the cancelled load kept its reference, this asset would still be cached after one removal.
            var loaded = Await(manager.LoadAsset<SpriteAtlas>(AtlasPath));
            manager.RemoveAssetReference(AtlasPath);
            var reloaded = Await(manager.LoadAsset<SpriteAtlas>(AtlasPath));
            Assert.NotSame(loaded, reloaded);
            manager.RemoveAssetReference(AtlasPath);
        }

        [Fact]
        public void AMissingFileOrAnotherTypeGivesNull()
        {
            var manager = AssetLoadManager.Instance;
            Assert.Null(Await(manager.LoadAsset<SpriteAtlas>("No/Such/Atlas")));
            manager.RemoveAssetReference("No/Such/Atlas");

            // Loading an existing path as the wrong type also yields null. One error in all is
            // logged across both failures.
            Assert.Null(Await(manager.LoadAsset<CommonDialogInfoMasterData>(AtlasPath)));
            Assert.Equal(1, Player.ErrorCount);
            manager.RemoveAssetReference(AtlasPath);
        }

        [Fact]
        public void AnAtlasLoadStartedWhileAnotherIsInFlightEndsWithTheAtlasAndOneReference()
        {
            // Two LoadSpriteAtlas calls start on one loader before any frame runs, so the second
            // starts while the first is in flight.
            Add<CoroutineInsteadManager>("CoroutineInsteadManager");
            AssetPathManagerTests.Init("Art_000");
            var loader = new InputKeyGuideSpriteAtlasLoader();
            var first = loader.LoadSpriteAtlas();
            var second = loader.LoadSpriteAtlas();

            Player.RunFor(1);
            Assert.True(first.IsCompletedSuccessfully);
            Assert.True(second.IsCompletedSuccessfully, second.Exception?.ToString());
            var atlas = loader.SpriteAtlasData;
            Assert.NotNull(atlas);

            loader.RemoveSpriteAtlas();
            // After one removal a new load gives a new object, so the two calls held only one
            // reference between them.
            Assert.NotSame(atlas, Await(AssetLoadManager.Instance.LoadAsset<SpriteAtlas>("UsingMipMaps/KeyGuide/Japanese/KeyGuideAtlas")));
        }
    }

    public class AssetPathManagerTests : LoopTest
    {
        /// <summary>
        /// Both assets of a pagination are non-localized and so live in the common folder.
        /// </summary>
        private static PaginationDataModel Pages(string atlasName)
        {
            return new PaginationDataModel
            {
                SpriteAtlasData = new AssetDataModel { CommonPath = "Art", Name = atlasName, IsLocalize = false },
                PageLayoutData = new AssetDataModel { CommonPath = "Layout", Name = atlasName + "Layout", IsLocalize = false },
            };
        }

        /// <summary>
        /// The language is set first because localized paths take the selected language's folder.
        /// AssetLoadManagerTests also uses this.
        /// </summary>
        internal static AssetPathManager Init(string artAtlasName, bool isUIAffectedPlatform = false)
        {
            UserDataManager.Instance.SelectedLocalizeLanguage = LocalizeLanguage.Japanese;
            var manager = AssetPathManager.Instance;
            manager.Init("UsingMipMaps",
                new AssetDataModel { CommonPath = "UI", Name = "UIAtlas", IsAffectedPlatform = isUIAffectedPlatform },
                new AssetDataModel { CommonPath = "KeyGuide", Name = "KeyGuideAtlas" },
                Pages(artAtlasName), Pages("Credit_000"),
                new AssetDataModel { CommonPath = "Dialog", Name = "DialogInfo" });
            return manager;
        }

        [Fact]
        public void PathsTakeTheLanguageOrCommonFolderAndAThreeDigitPage()
        {
            var manager = Init("Art_000");

            Assert.Equal("UsingMipMaps/UI/Japanese/UIAtlas", manager.GetUISpriteAtlasPath());
            Assert.Equal("UsingMipMaps/KeyGuide/Japanese/KeyGuideAtlas", manager.GetInputKeySpriteAtlasPath());
            Assert.Equal("Dialog/Japanese/DialogInfo", manager.GetDialogInfoPath());
            Assert.Equal("Layout/_Common/Art_000Layout", manager.GetPageLayoutDataPath());
            // The page number is padded to three digits, and 1000 keeps its four. The cursor
            // category shares the Normal folder.
            Assert.Equal("Art/_Common/Normal/Art_007", manager.GetSpriteAtlasPath(7, ImageCategory.Cursor));
            Assert.Equal("Art/_Common/CloseUp/Art_1000", manager.GetSpriteAtlasPath(1000, ImageCategory.CloseUp));

            // After the switch, the page atlases and layout come from the credit pagination given
            // to Init.
            manager.SetCreditSprite();
            Assert.Equal("Art/_Common/Normal/Credit_002", manager.GetSpriteAtlasPath(2, ImageCategory.Normal));
            Assert.Equal("Layout/_Common/Credit_000Layout", manager.GetPageLayoutDataPath());
        }

        [Theory]
        [InlineData(null, "PC")]
        [InlineData("PS4", "PS")]
        [InlineData("WSAPlayerARM", "XBOX")]
        public void APlatformAffectedAssetAddsThePlatformFolder(string platform, string folder)
        {
            // With the platform-affected flag, a platform folder is added under the language
            // folder. No platform gives PC.
            WithSettings(platform, null,
                () => Assert.Equal("UsingMipMaps/UI/Japanese/" + folder + "/UIAtlas", Init("Art_000", true).GetUISpriteAtlasPath()));
        }

        [Fact]
        public void AnAtlasNameWithoutUnderscoreGivesNoPath()
        {
            // The page suffix needs an underscore in the atlas name, so without one the path is
            // null and one error is logged.
            Assert.Null(Init("Art000").GetSpriteAtlasPath(1, ImageCategory.Normal));
            Assert.Equal(1, Player.ErrorCount);
        }
    }

    public class DefaultLocalStorageTests : LoopTest
    {
        [Fact]
        public void AMissingKeyGivesANewDefaultAndANullSaveIsRefused()
        {
            var storage = new DefaultLocalStorage();

            // A missing key still gives a new default object, here with no language selected.
            var loaded = storage.LoadData<SampleLocalStorageData>();
            Assert.NotNull(loaded);
            Assert.Equal(LocalizeLanguage.None, loaded.SelectLanguage);

            // Saving null writes no key at all.
            storage.SaveData<SampleLocalStorageData>(null);
            Assert.False(PlayerPrefs.HasKey(nameof(SampleLocalStorageData)));

            storage.SaveData(new SampleLocalStorageData { StorageName = "Saved", SelectLanguage = LocalizeLanguage.Thai });
            var reloaded = storage.LoadData<SampleLocalStorageData>();
            Assert.Equal("Saved", reloaded.StorageName);
            Assert.Equal(LocalizeLanguage.Thai, reloaded.SelectLanguage);
        }
    }

    public class DefaultLocalizeLanguaseTests
    {
        [Theory]
        [InlineData("ja-JP", LocalizeLanguage.Japanese)]
        [InlineData("es-ES", LocalizeLanguage.Spanish)]
        [InlineData("es-MX", LocalizeLanguage.MexicanSpanish)]
        [InlineData("pt-PT", LocalizeLanguage.BrazilianPortuguese)]
        [InlineData("sv-SE", LocalizeLanguage.English)]
        public void TheSystemLanguageMapsToALocalizeLanguage(string culture, LocalizeLanguage expected)
        {
            // CurrentCulture is set for this thread and restored in finally, so other tests keep
            // their culture.
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            // pt-PT maps to BrazilianPortuguese, and an unlisted culture such as sv-SE falls back
            // to English.
            try
            {
                Assert.Equal(expected, new DefaultLocalizeLanguase().GetLocalizeLanguaseInSystemLanguase());
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }
    }

    public class RuntimeDeviceManagerTests
    {
        [Theory]
        [InlineData("WSAPlayerX64", "XboxOne", DeviceModelType.XboxHd)]
        [InlineData("WSAPlayerX64", "Xbox Series X", DeviceModelType.XboxNativeUhd)]
        [InlineData("WSAPlayerX86", "Xbox One X", DeviceModelType.XboxNativeUhd)]
        [InlineData("WSAPlayerARM", "Xbox Series S", DeviceModelType.XboxUpscaleUhd)]
        [InlineData("WSAPlayerX64", "Xbox One S", DeviceModelType.XboxUpscaleUhd)]
        [InlineData("WSAPlayerX64", "Surface Pro", DeviceModelType.PC)]
        [InlineData("WindowsPlayer", "Xbox Series X", DeviceModelType.PC)]
        [InlineData("WindowsEditor", "Xbox Series X", DeviceModelType.PC)]
        [InlineData("PS4", "PC", DeviceModelType.PlayStation)]
        public void TheDeviceIsToldFromThePlatformAndTheDeviceName(string platform, string deviceModel, DeviceModelType expected)
        {
            // Any of the three WSA platforms plus the device name picks the console class. Windows
            // platforms stay PC whatever the name, and PS4 ignores it.
            LoopTest.WithSettings(platform, deviceModel, () => Assert.Equal(expected, new RuntimeDeviceManager().DeviceModel));
        }
    }

    public class SystemRuleTests : LoopTest
    {
        [Fact]
        public void PopTakesTheLastItemEvenWhenAnEarlierOneIsEqual()
        {
            // The initializer adds "a" and "b", then Push adds a second "a". Pop must take the top
            // "a", not the first equal one.
            var stack = new CustomStack<string> { "a", "b" };
            stack.Push("a");

            Assert.Equal("a", stack.Pop());
            Assert.Equal("b", stack.Pop());
            Assert.Equal("a", stack.Pop());
        }

        [Fact]
        public void ASingletonLookedUpBeforeItsAwakeStillSurvivesTheNextSceneLoad()
        {
            CoroutineInsteadManager manager = null;
            Player.RegisterScene(0, "Boot", () =>
            {
                manager = Add<CoroutineInsteadManager>("CoroutineInsteadManager");
                // The instance is looked up while the boot scene is still being built.
                Assert.Same(manager, SingletonMonoBehaviour<CoroutineInsteadManager>.Instance);
            });
            Player.RegisterScene(1, "Next", () => { });
            Player.LoadFirstScene(0);

            SceneManager.LoadScene(1);
            Player.RunFor(0.1f);
            Assert.Equal("Next", SceneManager.GetActiveScene().name);
            // The != operator of Unity objects reports a destroyed object as null, which
            // Assert.NotNull would miss.
            Assert.True(manager != null, "the singleton was destroyed with the boot scene");
        }
    }

    public class CommonDialogManagerTests : LoopTest
    {
        [Fact]
        public void ADialogTypeMissingFromTheMasterDataLeavesInputWorking()
        {
            var console = Console.Out;
            var output = new global::System.IO.StringWriter();
            // The scene boots before the console is redirected, so only output from the dialog
            // call onward is captured.
            Example.Scenes.Boot("input");
            Console.SetOut(output);
            try
            {
                SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.None, new CommonDialogModel(new UnityAction[0]));
                Player.RunFor(1);
                Player.KeyDown(KeyCode.Z);
                Player.RunFrame();
                Player.PressAction("Submit", false);
                Player.RunFrame();
            }
            finally
            {
                Console.SetOut(console);
            }

            // Carriage returns are removed so the text compares the same on every platform. The
            // error must be followed by the Sample1 submit, proving input still works.
            Assert.Equal("[Error] 該当のダイアログ情報は見つかりませんでした：None\n[Log] Sample1:決定入力\n", output.ToString().Replace("\r", ""));
        }
    }
}
