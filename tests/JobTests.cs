/*
 * Each test starts one scene of the example in its own process, types a script whose commands are
 * separated by semicolons, and checks what it prints. The checks use screen listings cut out by
 * Screen, a command's own output cut out by After, log lines that must appear in a given order,
 * and the exact set of error lines. The assembly turns off test parallelization, so runs happen
 * one at a time. Job03 shares a PlayerPrefs file across two runs so the second run can read what
 * the first one saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;
using static Seldalia.AppCommon.Tests.ExampleRun;

namespace Seldalia.AppCommon.Tests
{
    /// <summary>
    /// One test a job of shared/JOBS.md (numbered as in issue 6's "Job tests"): the example's scene is started as a
    /// user starts it, a script is typed, and what it prints is checked.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// A screen listing prints a sprite as name@atlas path, so "Art_0_1" + Art + "0" gives
        /// "Art_0_1@SampleAssetLoader/_Common/Normal/ArtAtlas_000", the first art atlas.
        /// </summary>
        private const string Art = "@SampleAssetLoader/_Common/Normal/ArtAtlas_00";
        /// <summary>
        /// Counted in Job06 and Job07 to prove the return to the top screen happened exactly once,
        /// and only when the test allows it.
        /// </summary>
        private const string BackToTop = "[Log] トップ画面に戻る処理";

        /// <summary>
        /// The same scene runs twice, first with a console platform and device model and then with
        /// no settings, because the canvas setup depends on the detected device.
        /// </summary>
        [Fact]
        public void Job01_CanvasScale_XboxSeriesXIsNativeUhdOnCameraCanvases_WindowsIsPcOnOverlay()
        {
            // Run passes each setting to the child process as an environment variable, so the
            // example reads this platform and device model at startup.
            var xbox = Run("canvasscale", "screen", ("UNITY_PLATFORM", "WSAPlayerX64"), ("UNITY_DEVICE_MODEL", "Xbox Series X"));
            var screen = Screen(xbox);
            Assert.Contains("DeviceNameText text=\"解像度は4K画質(ネイティブ)です\"", screen);
            Assert.Contains("ScreenRawImage texture=3840x2160 pos=(0,0) size=(3840,2160)", screen);
            // The native-UHD path must put every manager canvas on the main camera, and it must
            // not create the mouse UI canvas at all.
            AssertManagerCanvases(screen, "ScreenSpaceCamera camera=MainCamera");
            Assert.DoesNotContain("canvas MouseUIManager", screen);
            AssertNoErrors(xbox);

            // With no settings the example uses its default platform, which gives overlay canvases
            // and a mouse UI canvas.
            var pc = Run("canvasscale", "screen");
            screen = Screen(pc);
            Assert.Contains("DeviceNameText text=\"Xbox機器以外で出力されています\"", screen);
            AssertManagerCanvases(screen, "ScreenSpaceOverlay camera=none");
            // The trailing newline makes camera=none the end of the line, so a longer camera name
            // cannot match.
            Assert.Contains("canvas MouseUIManager renderMode=ScreenSpaceOverlay camera=none\n", screen);
            AssertNoErrors(pc);
        }

        [Fact]
        public void Job02_SystemRestrict_Ps4RestrictsTheFourCapturesAtStartAndTerminatesThemAtQuit()
        {
            // Only a "screen" command is typed, so the process quits as soon as standard input
            // ends, and the shutdown logs come last.
            var output = Run("systemrestrict", "screen", ("UNITY_PLATFORM", "PS4"));
            Assert.Contains("PlatformText text=\"PSシリーズ \\n PS4\"", Screen(output));
            // Everything printed before the first "screen" echo is the startup output.
            var start = output.Substring(0, output.IndexOf("> screen", StringComparison.Ordinal));
            // At startup each of the four libraries is initialized and then restricted, in this
            // order, and only VideoRecording is ended right away.
            AssertInOrder(start,
                "ライブラリ（VideoRecording）の初期化結果：0", "録画機能を禁止した結果：0", "ライブラリ（VideoRecording）の終了結果：0",
                "ライブラリ（LiveStreaming）の初期化結果：0", "ライブ配信機能を禁止した結果：0",
                "ライブラリ（SharePlay）の初期化結果：0", "シェアプレイ機能を禁止した結果：0",
                "ライブラリ（ScreenShot）の初期化結果：0", "スクリーンショット機能を禁止した結果：0");
            // The other three libraries stay open until quit, so their end logs must not appear at
            // startup.
            Assert.DoesNotContain("（LiveStreaming）の終了結果", start);
            // The output must end with the last line of the screen listing, followed by the end
            // logs of the three libraries still open. This proves they are ended at quit, after
            // the last command.
            Assert.EndsWith("PlatformText text=\"PSシリーズ \\n PS4\" pos=(0,0) size=(1200,200) alpha=1.00\n" +
                "[Log] ライブラリ（LiveStreaming）の終了結果：0\n" +
                "[Log] ライブラリ（SharePlay）の終了結果：0\n[Log] ライブラリ（ScreenShot）の終了結果：0\n", output);
            AssertNoErrors(output);
        }

        [Fact]
        public void Job03_Localize_SystemLanguageIsSavedToPlayerPrefs_KeptOverReloadAndRestart()
        {
            // The test owns this file so the second run can read what the first saved. Run deletes
            // only the file it creates itself, so this test deletes its own file in the finally
            // block.
            var prefs = NewPlayerPrefsFile();
            try
            {
                // Run applies the settings after setting LANG to C.UTF-8, so this LANG overrides
                // it and the system language reads as Japanese.
                var first = Run("localize", "wait 0.5;screen;key Tab;wait 0.5;key F5;wait 1;screen;key Delete;wait 0.5;screen",
                    ("LANG", "ja_JP.UTF-8"), ("UNITY_PLAYERPREFS_FILE", prefs));
                // On a first start with no saved key, the storage warns, takes the system language
                // and saves it as language 1.
                AssertInOrder(first, "[Warning] このキーは存在しません。新規作成したデータを返します。：UserLocalStorageData",
                    "システム設定言語：Japanese", "保存するデータ：{\"selectedLocalizeLanguage\":1}");
                var titleJa = "TitleImage sprite=Title@UsingMipMaps/SampleLocalize/Japanese/UIAtlas pos=(0,300)";
                // Expands to "MasterDataImage
                // sprite=Art_0_1@SampleAssetLoader/_Common/Normal/ArtAtlas_000 pos=(0,-150)".
                // Changing the language must not change this image.
                var masterImage = "MasterDataImage sprite=Art_0_1" + Art + "0 pos=(0,-150)";
                Assert.Contains("LanguageLabel text=\"Japanese\"", Screen(first, 0));
                Assert.Contains(titleJa, Screen(first, 0));
                Assert.Contains(masterImage, Screen(first, 0));
                // After returns only what was printed between the "key Tab" echo and the next
                // command echo. So the switch to French, saved as 3, must be logged directly by
                // that key.
                AssertInOrder(After(first, "key Tab"), "設定するローカライズ言語：French", "保存するデータ：{\"selectedLocalizeLanguage\":3}");
                // "> wait 1\n" appears once in the script, after F5, so this checks the reload:
                // the Japanese UI atlas is released before the French one is set on the title
                // image.
                AssertInOrder(After(first, "wait 1"), "アセットを解放しました。：UsingMipMaps/SampleLocalize/Japanese/UIAtlas",
                    "Obj:TitleImage Path:UsingMipMaps/SampleLocalize/French/UIAtlas");
                var titleFr = titleJa.Replace("Japanese", "French");
                Assert.Contains("LanguageLabel text=\"French\"", Screen(first, 1));
                Assert.Contains(titleFr, Screen(first, 1));
                Assert.Contains(masterImage, Screen(first, 1));
                // Delete releases the art atlas of the master-data image, and the third listing
                // then no longer shows that image.
                Assert.Contains("アセットを解放しました。：SampleAssetLoader/_Common/Normal/ArtAtlas_000", After(first, "key Delete"));
                Assert.DoesNotContain("MasterDataImage", Screen(first, 2));
                AssertNoErrors(first);

                // The PlayerPrefs file is a JSON object whose UserLocalStorageData value is itself
                // the saved data as a JSON string.
                using (var saved = JsonDocument.Parse(File.ReadAllText(prefs)))
                {
                    Assert.Equal("{\"selectedLocalizeLanguage\":3}", saved.RootElement.GetProperty("UserLocalStorageData").GetString());
                }

                // The second run has no LANG setting, so the system language is C.UTF-8. French
                // can only come from the saved data, and the system language must not be
                // consulted.
                var second = Run("localize", "screen", ("UNITY_PLAYERPREFS_FILE", prefs));
                Assert.Contains("[Log] 読み込んだデータ：{\"selectedLocalizeLanguage\":3}", second);
                Assert.DoesNotContain("システム設定言語", second);
                Assert.Contains("LanguageLabel text=\"French\"", Screen(second));
                Assert.Contains(titleFr, Screen(second));
                AssertNoErrors(second);
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void Job04_Dialog_BackToTopCursorMovesAndSubmitRunsTheChoice_ChainedDialogOpensAfterTheFirst()
        {
            // Listings 0–4 come from the five "screen" commands. Each move to a direction is
            // followed by a move back to 0 0, so the stick produces a single step.
            var output = Run("dialog",
                "key Q;wait 1;screen;move Navigate 1 0 pad;move Navigate 0 0 pad;screen;press Submit pad;wait 1;screen;" +
                "key R;wait 1;press Submit pad;wait 1;screen;press Submit pad;wait 1;screen");
            // The back-to-top dialog is large, has two buttons at x = -200 and x = 200, and opens
            // with the cursor on the left button.
            var open = Screen(output, 0);
            Assert.Contains("DialogBackground sprite=DialogBackground_Large@-", open);
            Assert.Contains("DialogContent sprite=Dialog_BackToTop@UsingMipMaps/SampleLocalize/English/UIAtlas", open);
            Assert.Contains("DialogButton(Clone) sprite=DialogButton@- pos=(-200,-150)", open);
            Assert.Contains("DialogButton(Clone) sprite=DialogButton@- pos=(200,-150)", open);
            Assert.Contains("DialogCursor sprite=DialogCursor@- pos=(-200,-150)", open);
            Assert.Contains("DialogCursor sprite=DialogCursor@- pos=(200,-150)", Screen(output, 1));
            // The submit after one step right runs the second button's choice. It prints only that
            // choice's log before the next command, and this happens before key R.
            AssertInOrder(output, "> press Submit pad\n[Log] いいえ\n> wait 1", "> key R");
            // The first button's log text must never appear, so only the chosen action ran.
            Assert.DoesNotContain("はい", output);
            Assert.DoesNotContain("DialogBackground", Screen(output, 2));

            var second = Screen(output, 3);
            Assert.Contains("DialogBackground sprite=DialogBackground_Small@-", second);
            Assert.Contains("DialogContent sprite=Dialog_Exporting@UsingMipMaps/SampleLocalize/English/UIAtlas", second);
            // Assert.Single with a predicate fails unless exactly one listed line is a dialog
            // button.
            Assert.Single(second.Split('\n'), line => line.StartsWith("DialogButton(Clone)"));
            // The first cancel log, then listing 3, then the second cancel log. So after the first
            // submit a second dialog is open in listing 3, and it closes with the next submit.
            AssertInOrder(output, "[Log] キャンセル(1度目)", "> screen", "[Log] キャンセル(2度目)");
            Assert.DoesNotContain("DialogBackground", Screen(output, 4));
            AssertNoErrors(output);
        }

        [Fact]
        public void Job05_Language_NavigateAndSubmitSaveTheLanguageReloadItsDataAndCloseTheScreen()
        {
            // Down, release, right, release: two single steps from the starting cursor.
            var output = Run("language",
                "move Navigate 0 -1 pad;move Navigate 0 0 pad;move Navigate 1 0 pad;move Navigate 0 0 pad;screen;press Submit pad;wait 1;screen");
            var screen = Screen(output, 0);
            // The cursor after the two steps is on Korean. Only one cursor and one radio mark are
            // drawn, and the radio stays on English, the language still in use.
            Assert.Contains("Cursor_Korean sprite=LanguageCursor@- pos=(300,200)", screen);
            Assert.Single(screen.Split('\n'), line => line.StartsWith("Cursor_"));
            Assert.Contains("Text_Korean sprite=Language_Korean_Selected@-", screen);
            Assert.Single(screen.Split('\n'), line => line.StartsWith("Radio_"));
            Assert.Contains("Radio_English sprite=Radio@-", screen);

            // Submitting saves Korean as 9. Then the key-guide atlas and the dialog master data
            // are each released in English and loaded in Korean, in that order.
            AssertInOrder(output, "> press Submit pad", "設定されたローカライズ言語：Korean", "保存するデータ：{\"selectedLocalizeLanguage\":9}",
                "アセットを解放しました。：UsingMipMaps/KeyGuide/English/KeyGuideAtlas", "画像パスの読み込み:UsingMipMaps/KeyGuide/Korean/KeyGuideAtlas",
                "アセットを解放しました。：SampleConvertExcelIntoMasterData/English/CommonDialogInfo",
                "アセットが読み込まれていないため、読み込みます:SampleConvertExcelIntoMasterData/Korean/CommonDialogInfo");
            screen = Screen(output, 1);
            Assert.Contains("LanguageLabel text=\"Korean\"", screen);
            // No language buttons remain in the listing, so the language screen has closed after
            // the change.
            Assert.DoesNotContain("LanguageButton_", screen);
            AssertNoErrors(output);
        }

        [Fact]
        public void Job06_Artwork_CloseUpScrollsAndCloses_NextTurnsAndPreloads_NavigateMoves_CancelGoesBackToTop()
        {
            // Listings: 0 with the close-up open, 1 after holding the scroll down for 0.2 s, 2
            // after closing it, turning a page and stepping right.
            var output = Run("artwork",
                "wait 1;press Submit pad;wait 1;screen;move ScrollCloseUp 0 -1 pad;wait 0.2;move ScrollCloseUp 0 0 pad;screen;" +
                "press Cancel pad;wait 1;press Next;wait 2;move Navigate 1 0 pad;move Navigate 0 0 pad;screen;press Cancel pad;wait 1");
            var closeUp = "CloseUpImage sprite=Art_0_1_CloseUp@SampleAssetLoader/_Common/CloseUp/ArtAtlas_000 ";
            Assert.Contains(closeUp + "pos=(0,0) size=(1920,2400) alpha=1.00", Screen(output, 0));
            Assert.Contains("CloseUpGuide sprite=ScrollGuide_", Screen(output, 0));
            // The scroll moved the close-up from y = 0 to y = 130 in the 0.2 s the stick was held
            // down.
            Assert.Contains(closeUp + "pos=(0,130) size=(1920,2400)", Screen(output, 1));

            // Turning to page 1 already loads atlas 002 into background slot 3, one page ahead.
            Assert.Contains("Obj:BackgroundSlot3 Path:SampleAssetLoader/_Common/Normal/ArtAtlas_002", After(output, "press Next"));
            var page = Screen(output, 2);
            Assert.DoesNotContain("CloseUp", page);
            Assert.DoesNotContain("Art_0_", page);
            Assert.Contains("KeyGuide sprite=Artwork_Middle@UsingMipMaps/KeyGuide/English/KeyGuideAtlas", page);
            // The page shows atlas 001. Its two art images sit at x = 240 and x = 1040, and one
            // step right put the cursor on the second.
            Assert.Contains("BackgroundSlot2 sprite=Art_1_Background" + Art + "1", page);
            Assert.Contains("ArtImage(Clone) sprite=Art_1_1" + Art + "1 pos=(240,-240)", page);
            Assert.Contains("ArtImage(Clone) sprite=Art_1_2" + Art + "1 pos=(1040,-240)", page);
            Assert.Contains("ArtCursor sprite=Art_1_2_Cursor" + Art + "1 pos=(1040,-240)", page);

            // Cancel is pressed twice: the first closes the close-up, and only the second returns
            // to the top. After takes the last "press Cancel pad" echo.
            Assert.Equal(1, Count(output, BackToTop));
            Assert.Contains(BackToTop, After(output, "press Cancel pad"));
            AssertNoErrors(output);
        }

        [Fact]
        public void Job07_MouseUI_SideShowsOnEnterHidesAfterDelayShowsOnMove_BackToTopActsOnlyWhileShown()
        {
            // Listings: 0 after 4 s idle, 1 after the pointer enters the left edge, 2 after 4 s
            // more, 3 after the mouse moves.
            var output = Run("mouseui", "wait 4;screen;enter LeftSideUI;wait 0.5;screen;wait 4;screen;mouse 10 500;wait 0.5;screen");
            var shown = "LeftSideUI sprite=LeftSideUI@- pos=(-900,0) size=(120,1080) alpha=1.00";
            Assert.DoesNotContain("LeftSideUI", Screen(output, 0));
            Assert.Contains(shown, Screen(output, 1));
            Assert.DoesNotContain("RightSideUI", Screen(output, 1));
            Assert.DoesNotContain("LeftSideUI", Screen(output, 2));
            Assert.Contains(shown, Screen(output, 3));
            AssertNoErrors(output);

            // The first click comes while the side UI is hidden and must do nothing. The return to
            // top may be logged only after the side UI is shown.
            output = Run("artwork", "wait 4;click BackToTopButton;enter LeftSideUI;wait 0.5;screen;click BackToTopButton");
            Assert.Contains("PrevPageButton sprite=PrevPageButton@- pos=(-900,0) size=(100,200) alpha=0.50", Screen(output));
            Assert.Equal(1, Count(output, BackToTop));
            AssertInOrder(output, "> enter LeftSideUI", BackToTop);
            AssertNoErrors(output);
        }

        [Fact]
        public void Job08_SceneLoad_HooksRunInOrderAroundTheFade_ARequestDuringTheLoadIsDropped()
        {
            // The 0.15 s wait puts the listing inside the fade. Key Keypad1 is then pressed while
            // the first load is still running.
            var output = Run("sceneload", "key Keypad2;wait 0.15;screen;key Keypad1;wait 2;screen");
            const string one = "Seldalia.AppCommon.Sample.SampleSceneLoadController1:", two = "Seldalia.AppCommon.Sample.SampleSceneLoadController2:";
            // Controller 1's hooks run at start. Its pre-load hook runs after Keypad2 and before
            // the listing, its last hook after Keypad1. Then controller 2's hooks run in the
            // loaded scene.
            AssertInOrder(output, one + "遷移直後の処理", one + "遷移処理後の処理", "> key Keypad2", one + "遷移処理前の処理", "> screen",
                "> key Keypad1", one + "遷移直前の処理", two + "遷移直後の処理", two + "遷移処理後の処理");
            Assert.Contains("SceneLoadFade sprite=(none) pos=(0,0) size=(1920,1080)", Screen(output, 0));
            // One count each shows the Keypad1 request started no second transition.
            Assert.Equal(1, Count(output, "遷移処理前の処理"));
            Assert.Equal(1, Count(output, "遷移直前の処理"));

            var after = Screen(output, 1);
            // The trailing space keeps one canvas name from matching a longer name.
            Assert.Contains("canvas SceneLoadSample2 ", after);
            Assert.DoesNotContain("canvas SceneLoadSample1 ", after);
            Assert.DoesNotContain("SceneLoadFade", after);
            AssertManagerCanvases(after, "ScreenSpaceOverlay camera=none");
            AssertNoErrors(output);
        }

        [Fact]
        public void Job09_Input_TopModelGetsTheInput_DisablingReturnsIt_HeldDirectionRepeatsOnlyWhereAsked()
        {
            // The first Submit must print nothing, since the next echo follows directly. After key
            // X, input goes to Sample2, and after key V it goes to Sample1.
            var output = Run("input", "press Submit;key Z;key X;press Submit;move Navigate 0 1;wait 1;move Navigate 0 0;key V;press Submit");
            Assert.StartsWith("> press Submit\n> key Z\n", output.Substring(output.IndexOf("> press Submit", StringComparison.Ordinal)));
            AssertInOrder(output, "> key X", "[Log] Sample2:決定入力", "[Log] Sample2:上入力", "> key V", "[Log] Sample1:決定入力");
            // Up is held for 1 s, yet this model logs it once: it does not repeat held directions.
            Assert.Equal(1, Count(output, "上入力"));
            Assert.Equal(2, Count(output, "決定入力"));
            AssertNoErrors(output);

            // Here a direction held for 0.55 s does repeat, and the cursor ends on French at
            // (-300,100).
            output = Run("language", "move Navigate 0 -1 pad;wait 0.55;move Navigate 0 0 pad;screen");
            var screen = Screen(output);
            Assert.Contains("Cursor_French sprite=LanguageCursor@- pos=(-300,100)", screen);
            Assert.Contains("KeyGuide sprite=Top@UsingMipMaps/KeyGuide/English/KeyGuideAtlas", screen);
            AssertNoErrors(output);
        }

        [Fact]
        public void Job10_ScreenMode_ButtonSwitchesToMaximizedWindowAndBackToFullScreen()
        {
            var output = Run("screenmode", "click ScreenModeButton;wait 0.5;click ScreenModeButton;wait 0.5");
            // Two clicks split the output into three parts: before the first click, between the
            // clicks, and after the second.
            var clicks = output.Split("> click ScreenModeButton\n");
            Assert.Equal(3, clicks.Length);
            AssertInOrder(clicks[1], "[Log] ScreenMode:True", "[Log] ウィンドウモード");
            Assert.DoesNotContain("[Log] フルスクリーンモード\n", clicks[1]);
            // The second click goes back to full screen and logs the 3840x2160 resolution.
            AssertInOrder(clicks[2], "[Log] ScreenMode:False", "[Log] フルスクリーンモード\n", "[Log] Screen width:3840 height:2160");
            Assert.DoesNotContain("ウィンドウモード", clicks[2]);
            AssertNoErrors(output);
        }

        [Fact]
        public void Job11_Purchase_SteamRefusesTheDialogOpensAndItsButtonQuits()
        {
            // The button quits the process, so the commands after the click are never echoed and
            // only one listing exists.
            var output = Run("purchase", "wait 1;screen;click DialogButton(Clone);wait 1;screen");
            var screen = Screen(output);
            Assert.Contains("DialogContent sprite=Dialog_PCNotInstalledFromSteam@UsingMipMaps/SampleLocalize/English/UIAtlas", screen);
            Assert.Single(screen.Split('\n'), line => line.StartsWith("DialogButton(Clone)"));
            var click = output.IndexOf("> click DialogButton(Clone)\n", StringComparison.Ordinal);
            Assert.True(click > 0);
            Assert.DoesNotContain("\n> ", output.Substring(click));
            // The one expected error is the store API init failure that makes the dialog open.
            AssertNoErrors(output, "[Error] [Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.");
        }

        // ---- Assertion helpers ----

        private static void AssertManagerCanvases(string screen, string modeAndCamera)
        {
            // All three manager canvases must share the render mode and camera, each ending its
            // line.
            foreach (var manager in new[] { "UserInputManager", "CommonDialogManager", "SceneLoadManager" })
            {
                Assert.Contains($"canvas {manager} renderMode={modeAndCamera}\n", screen);
            }
        }

        /// <summary>
        /// The error lines (Debug errors, exceptions, the example's command errors) are exactly the expected ones.
        /// </summary>
        private static void AssertNoErrors(string output, params string[] expected)
        {
            // Assert.Equal compares the arrays in order and length, so with nothing expected any
            // error line fails the test.
            var errors = output.Split('\n').Where(line => line.StartsWith("[Error]") || line.StartsWith("[Exception]") || line.StartsWith("error:"));
            Assert.Equal(expected, errors.ToArray());
        }

        private static void AssertInOrder(string text, params string[] parts)
        {
            // Each search starts where the previous match ended, so parts must appear in the given
            // order without overlapping.
            var at = 0;
            foreach (var part in parts)
            {
                var found = text.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(found >= 0, $"'{part}' missing or out of order in:\n{text}");
                at = found + part.Length;
            }
        }

        private static int Count(string text, string part)
        {
            // N matches split the text into N + 1 pieces, e.g. "a,b,c" split on "," gives 3 pieces
            // and so 2 matches.
            return text.Split(part).Length - 1;
        }
    }
}
