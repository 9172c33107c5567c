/*
 * Runs the example app's artwork, language and dialog scenes from input scripts and checks the
 * screen listings they print. Each test passes one semicolon-separated script to ExampleRun.Run,
 * picks numbered screens out of the output with ExampleRun.Screen, and finds objects by the first
 * word of a listing line.
 */
using System.Linq;
using Xunit;

namespace Seldalia.AppCommon.Tests
{
    /// <summary>
    /// The rules under the gallery, the language screen and the dialog, seen through the example's scenes.
    /// </summary>
    public class SceneRuleTests
    {
        /// <summary>
        /// Ends each navigation move by returning the stick to zero, waiting, then taking a screen,
        /// so screen n shows the state after move n+1.
        /// </summary>
        private const string Release = "move Navigate 0 0 pad;wait 0.3;screen;";

        /// <summary>
        /// The trailing space keeps one name from matching a longer name that starts with it; a
        /// missing object gives an empty string, so the StartsWith checks fail instead of throwing.
        /// </summary>
        private static string Line(string listing, string name)
        {
            return listing.Split('\n').FirstOrDefault(line => line.StartsWith(name + " ")) ?? "";
        }

        [Fact]
        public void GalleryCursorSearchesItsRowAndWrapsBothWays()
        {
            // Expected: right gives 0_2, right again wraps back to 0_1, down moves to 0_3, and up
            // returns to 0_1.
            var output = ExampleRun.Run("artwork", "wait 1;" +
                "move Navigate 1 0 pad;" + Release +
                "move Navigate 1 0 pad;" + Release +
                "move Navigate 0 1 pad;" + Release +
                "move Navigate 0 -1 pad;" + Release);

            Assert.StartsWith("ArtCursor sprite=Art_0_2_Cursor@", Line(ExampleRun.Screen(output, 0), "ArtCursor"));
            Assert.StartsWith("ArtCursor sprite=Art_0_1_Cursor@", Line(ExampleRun.Screen(output, 1), "ArtCursor"));
            Assert.StartsWith("ArtCursor sprite=Art_0_3_Cursor@", Line(ExampleRun.Screen(output, 2), "ArtCursor"));
            Assert.StartsWith("ArtCursor sprite=Art_0_1_Cursor@", Line(ExampleRun.Screen(output, 3), "ArtCursor"));
        }

        [Fact]
        public void GalleryPagesStopAtBothEndsWithTheirKeyGuides()
        {
            // Previous on the first page leaves it in place, and three Next presses reach the last
            // page; hovering both side buttons then shows the next button at alpha 0.50.
            var output = ExampleRun.Run("artwork", "wait 1;press Previous;wait 1.5;screen;" +
                "press Next;wait 1.5;press Next;wait 1.5;press Next;wait 1.5;enter LeftSideUI;enter RightSideUI;wait 0.6;screen");

            var first = ExampleRun.Screen(output, 0);
            Assert.Contains("KeyGuide sprite=Artwork_First@", first);
            Assert.Contains("ArtImage(Clone) sprite=Art_0_1@", first);
            var last = ExampleRun.Screen(output, 1);
            Assert.Contains("KeyGuide sprite=Artwork_Last@", last);
            Assert.Contains("ArtImage(Clone) sprite=Art_2_1@SampleAssetLoader/_Common/Normal/ArtAtlas_002 pos=(200,-100)", last);
            Assert.Contains("PrevPageButton sprite=PrevPageButton@- pos=(-900,0) size=(100,200) alpha=1.00", last);
            Assert.Contains("NextPageButton sprite=NextPageButton@- pos=(900,0) size=(100,200) alpha=0.50", last);
        }

        [Fact]
        public void LanguageCursorWrapsColumnsOfSevenAndRows()
        {
            var output = ExampleRun.Run("language", "wait 1;" +
                "move Navigate -1 0 pad;" + Release +
                "move Navigate 1 0 pad;" + Release +
                "move Navigate 0 1 pad;" + Release +
                "move Navigate 0 -1 pad;" + Release);

            // Single requires exactly one Cursor_ line per screen, and the first space-separated
            // token is the cursor's name.
            string Cursor(int n) => ExampleRun.Screen(output, n).Split('\n').Single(line => line.StartsWith("Cursor_")).Split(' ')[0];
            Assert.Equal("Cursor_BrazilianPortuguese", Cursor(0));
            Assert.Equal("Cursor_Japanese", Cursor(1));
            Assert.Equal("Cursor_Thai", Cursor(2));
            Assert.Equal("Cursor_Japanese", Cursor(3));
        }

        [Fact]
        public void DialogCursorWrapsAndPooledButtonsForgetTheirLastActions()
        {
            // Screen 0 follows the left move on the first dialog; screen 1 is taken after two more
            // keys, just before Submit.
            var output = ExampleRun.Run("dialog", "key Q;wait 1;move Navigate -1 0 pad;" + Release +
                "key T;wait 1;key E;wait 1;screen;press Submit pad;wait 1");

            Assert.StartsWith("DialogCursor sprite=DialogCursor@- pos=(200,-150)", Line(ExampleRun.Screen(output, 0), "DialogCursor"));
            // One clone in the listing and only "OK" in the log mean reused buttons did not keep
            // earlier labels or actions.
            var buttons = ExampleRun.Screen(output, 1).Split('\n').Where(line => line.StartsWith("DialogButton(Clone) ")).ToArray();
            Assert.Single(buttons);
            Assert.Contains("pos=(0,-120)", buttons[0]);
            Assert.Contains("[Log] OK\n", output);
            Assert.DoesNotContain("[Log] はい", output);
            Assert.DoesNotContain("[Log] いいえ", output);
        }
    }
}
