// J1 and J2 of ../shared/JOBS.md: the menu scene, driven through the host's commands.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each block opens its own Play, so every block starts on a fresh data folder and does not see the
/// saved progress of an earlier block.
/// </summary>
public class MenuTests
{
    [Fact]
    public void J1_LevelSelect()
    {
        // Play saves HigestLevel=3 over the first run's defaults and restarts the host, so levels
        // 1 to 3 count as unlocked when the menu comes up.
        using (var play = new Play("HigestLevel=3"))
        {
            // Before Play is tapped, the level page exists but none of its buttons are
            // interactable. A page holds ten levels, so 10 is listed and 11 is not, and Back is
            // locked on the first page.
            var first = Play.Lines(play.Do("look"));
            Assert.Contains("1: Button not interactable", first);
            Assert.Contains("10: Button not interactable", first);
            Assert.DoesNotContain("11: Button not interactable", first);
            Assert.Contains("Back: Button not interactable", first);
            Assert.Contains("Back is not interactable", play.Do("tap Back"));

            // With HigestLevel 3, level 2 shows the completed sprite and level 3 the opened
            // sprite, so both are tappable. Level 4 stays locked.
            var open = Play.Lines(play.Do("tap Play", "look"));
            Assert.Contains("2: Button interactable", open);
            Assert.Contains("2: Image sprite=level_completed fill=1.00 color=RGBA(1.000, 1.000, 1.000, 1.000)", open);
            Assert.Contains("3: Button interactable", open);
            Assert.Contains("3: Image sprite=level_opened fill=1.00 color=RGBA(1.000, 1.000, 1.000, 1.000)", open);
            Assert.Contains("4: Button not interactable", open);

            // Forward moves by pages of ten: 11 to 20, then 21 to 30. On the third page Forward
            // locks and Back unlocks.
            var second = Play.Lines(play.Do("tap Forward", "look"));
            Assert.Contains("Text: Text \"11\"", second);
            Assert.Contains("Text: Text \"20\"", second);
            Assert.DoesNotContain("Text: Text \"10\"", second);
            var third = Play.Lines(play.Do("tap Forward", "look"));
            Assert.Contains("Text: Text \"30\"", third);
            Assert.Contains("Forward: Button not interactable", third);
            Assert.Contains("Back: Button interactable", third);

            // Two Backs return to the first page, where level 3 is tappable. Tapping it records
            // mission 3 and loads the game scene, which has no interactable Play button.
            play.Do("tap Back", "tap Back", "tap 3");
            Assert.Equal(3, StaticData.MissionLevel);
            Assert.Equal("game", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("Play: Button interactable", Play.Lines(play.Do("look")));
        }
        // A fresh Play with no prefs still allows FreeRoam, and FreeRoam sets MissionLevel to 0.
        using (var play = new Play())
        {
            play.Do("tap FreeRoam");
            Assert.Equal(0, StaticData.MissionLevel);
            Assert.Equal("game", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void J2_MenuLinks()
    {
        using (var play = new Play())
        {
            // The link buttons print an "Opening" line with the address. Do captures that line
            // with the command output.
            var links = play.Do("tap MoreGames", "tap RateGame");
            Assert.Contains("Opening https://example.com/free-games", links);
            Assert.Contains("Opening https://example.com/game", links);
            // Execute reports false for tap Quit. Its output goes to a writer that nobody reads.
            Assert.False(Host.Execute("tap Quit", new StringWriter()));
        }
        using (var play = new Play())
        {
            // The backdrop shows from the press until the scene is replaced at the end of that frame.
            Engine.FindAnywhere("FreeRoam").GetComponent<Button>().onClick.Invoke();
            // Invoking onClick directly, instead of tapping and waiting, lets look catch the
            // LoadingBack image before the scene changes. A 0.02 s wait then lets the game scene
            // load.
            Assert.Contains("LoadingBack: Image sprite=none fill=1.00 color=RGBA(1.000, 1.000, 1.000, 1.000)", Play.Lines(play.Do("look")));
            play.Do("wait 0.02");
            Assert.Equal("game", SceneManager.GetActiveScene().name);
            // In the game scene, URLsManager can be reached through call, and it prints the same
            // game address.
            Assert.Contains("Opening https://example.com/game", play.Do("call URLsManager OpenGameURL"));
        }
    }
}
