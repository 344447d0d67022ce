/*
 * Reads the on-screen debug log and the chat marquee through the console dump, which prints each
 * object with its quoted text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugPanelTests
{
    [Fact]
    public void TheOnScreenLogKeepsMaxCountPlusOneLines()
    {
        Game.Start("127.0.0.1:" + ServerStandIn.FreePort());
        Game.Until(() => Game.Shows("\"RegisterSDK\""), "the first log line");
        for (int i = 0; i < 60; i++)
        {
            TestLog.Log("line " + i);
        }
        Game.Until(() => Game.Shows("\"line 59\""), "the last line");
        string shown = UIConsole.Show();
        Assert.Equal(51, shown.Split('\n').Count(l => l.Contains("itemPrefab(Clone)")));
        Assert.Contains("\"line 9\"", shown);
        Assert.DoesNotContain("\"line 8\"", shown);
    }

    [Fact]
    public void ChatAddsAMessageToItsMarquee()
    {
        Game.Start("127.0.0.1:" + ServerStandIn.FreePort());
        Game.Until(() => Game.Shows("\"RegisterSDK\""), "the first frame");
        Game.Click("TestChat");
        Game.Until(() => Game.Shows("desc \"测试消息"), "the message in the marquee");
    }
}
