// The age gate behind the share screen's instructions: selectors ordered by language, snapping,
// day clamping, the minimum age and the remembered pass.
using System;
using System.Linq;
using System.Reflection;
using com.adobe.mobile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AgeGateTests
{
    // The share screen open and its instructions button tapped before the gate is passed.
    static GameScene Open(SystemLanguage language = SystemLanguage.English)
    {
        // The language is set in Start's callback so that the gate builds its selectors with it,
        // which SelectorsAreOrderedByLanguage checks.
        var scene = TestScene.Start(() => Settings.SystemLanguage = language);
        scene.Share.Open();
        TestScene.Do("tap InstructionsButton", "wait 2");
        return scene;
    }

    // Scrolls a selector onto entry index (entries 40 high, entry 0 centred 20 below the top padding) and lets it snap.
    static void Pick(UI_ScrollSelector s, int index) =>
        TestScene.Do($"scroll {s.gameObject.name} 0 {s.m_PanelScroll.GetComponent<VerticalLayoutGroup>().padding.top + 20 + 40 * index - s.m_PanelScroll.transform.localPosition.y}", "wait 1");

    /// <summary>
    /// Year entries count back from this year (entry 0 is this year, see the year list check),
    /// while months and days are zero-based. So a date 30 years back in March on the 5th picks
    /// entries 30, 2 and 4.
    /// </summary>
    static void Pick(GameScene s, DateTime d)
    {
        // The single-selector Pick scrolls by the target y minus the current y. With the panel at
        // its opening 40, entry 3 lands at 40 + 3 × 40 = 160, which matches the 40-per-entry steps
        // the snapping test sees.
        Pick(s.AgeGate.yearSelector, DateTime.Now.Year - d.Year);
        Pick(s.AgeGate.monthSelector, d.Month - 1);
        Pick(s.AgeGate.daySelector, d.Day - 1);
    }

    static DateTime Date(UI_AgeGate g)
    {
        // These private fields are read by reflection. If one is renamed, GetField returns null
        // and this line throws.
        int F(string name) => (int)typeof(UI_AgeGate).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);
        // The DateTime constructor throws on a day past the month's end, so every read also checks
        // that the gate holds a real date.
        return new DateTime(F("currentYear"), F("currentMonth"), F("currentDay"));
    }

    /// <summary>
    /// All three selectors are expected to share one parent; their sibling order there is the order
    /// on screen.
    /// </summary>
    static string[] Order(GameScene s) => s.AgeGate.daySelector.transform.parent.Cast<Transform>().Select(t => t.gameObject.name).ToArray();

    [Fact]
    public void ShareInstructionsOpenTheGateAndAPassIsRemembered()
    {
        var scene = Open();
        var gate = scene.AgeGate;
        var now = DateTime.Now;
        // English puts the month first.
        Assert.Equal(new[] { "MonthSelector", "DaySelector", "YearSelector" }, Order(scene));
        // The gate opens on January 1 of this year, with January's 31 days listed.
        Assert.Equal((new DateTime(now.Year, 1, 1), 31), (Date(gate), gate.daySelector.m_values.Count));
        // The year list holds 100 entries, from this year back to 99 years ago.
        Assert.Equal(Enumerable.Range(0, 100).Select(i => (now.Year - i).ToString()), gate.yearSelector.m_values.Select(v => v.GetComponent<UnityEngine.UI.Text>().text));
        // Every panel starts at y 40, the position of entry 0.
        Assert.All(new[] { gate.daySelector, gate.monthSelector, gate.yearSelector }, s => Assert.Equal(40, s.m_PanelScroll.transform.localPosition.y));

        // This picks 30 years back from January 1, an age the test expects to pass.
        Pick(gate.yearSelector, 30);
        TestScene.Do("tap AgeGateOK", "wait 1");

        Assert.True(scene.AgeGateSuccess.gameObject.activeSelf);
        Assert.False(scene.AgeGateScreen.gameObject.activeSelf);
        Assert.Contains(ADBMobile.Actions, a => a.name == "age_gate_passed");
        // The pass survives a relaunch, so the instructions open directly without the gate.
        scene = TestScene.Relaunch();
        scene.Share.Open();
        TestScene.Do("tap InstructionsButton", "wait 1");
        Assert.True(scene.ShareInstructions.gameObject.activeSelf);
        Assert.False(scene.AgeGateScreen.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(SystemLanguage.Arabic, "YearSelector", "MonthSelector", "DaySelector")]
    [InlineData(SystemLanguage.French, "DaySelector", "MonthSelector", "YearSelector")]
    public void SelectorsAreOrderedByLanguage(SystemLanguage language, params string[] order)
    {
        Assert.Equal(order, Order(Open(language)));
    }

    [Fact]
    public void ScrollingSnapsToTheNearestEntryWithinTheList()
    {
        var scene = Open();
        var panel = scene.AgeGate.daySelector.m_PanelScroll.transform;
        int days = scene.AgeGate.daySelector.m_values.Count;

        // Panel positions run 40, 80, 120 and so on. A scroll of 70 from 40 gives 110, which snaps
        // to the nearer 120, the third day.
        TestScene.Do("scroll DaySelector 0 70", "wait 1");
        Assert.Equal(3, Date(scene.AgeGate).Day);
        Assert.Equal(120, panel.localPosition.y);
        // Scrolls far past either end clamp to the last day, or to the first day back at 40.
        TestScene.Do("scroll DaySelector 0 5000", "wait 1");
        Assert.Equal(days, Date(scene.AgeGate).Day);
        TestScene.Do("scroll DaySelector 0 -9000", "wait 1");
        Assert.Equal(1, Date(scene.AgeGate).Day);
        Assert.Equal(40, panel.localPosition.y);
    }

    [Fact]
    public void ShorterMonthOrYearClampsTheDay()
    {
        var scene = Open();
        var gate = scene.AgeGate;
        // The existing comment applies: the clamp's snap counts this padding. Pick counts it as
        // well, so picks still land on their entries.
        gate.daySelector.m_PanelScroll.GetComponent<VerticalLayoutGroup>().padding.top = 100; // the clamp's snap counts it
        // Month 2 is March and day 30 is the 31st. April (month 3) has 30 days, so the day clamps
        // to 30. The zero scroll below shows that the clamp left the panel on that entry.
        Pick(gate.monthSelector, 2);
        Pick(gate.daySelector, 30);
        Pick(gate.monthSelector, 3);
        Assert.Equal(30, Date(gate).Day);
        TestScene.Do("scroll DaySelector 0 0", "wait 1");
        Assert.Equal(30, Date(gate).Day);

        // This finds the most recent leap year among this year and the seven before it.
        int leap = Enumerable.Range(0, 8).Select(i => DateTime.Now.Year - i).First(DateTime.IsLeapYear);
        Pick(gate.monthSelector, 1);
        Pick(gate.yearSelector, DateTime.Now.Year - leap);
        Pick(gate.daySelector, 28);
        Assert.Equal(new DateTime(leap, 2, 29), Date(gate));
        // The next year entry is one year earlier and not a leap year, so February 29 clamps to
        // 28.
        Pick(gate.yearSelector, DateTime.Now.Year - leap + 1);
        Assert.Equal(new DateTime(leap - 1, 2, 28), Date(gate));
    }

    [Fact]
    public void MinimumAgeBoundary()
    {
        var scene = Open();
        // Someone born on this date turns exactly m_minAge today; one day later is one day too
        // young.
        var born = DateTime.Today.AddYears(-scene.Config.m_minAge);

        Pick(scene, born.AddDays(1));
        TestScene.Do("tap AgeGateOK", "wait 1");
        Assert.True(scene.AgeGateFailure.gameObject.activeSelf);
        Assert.False(Startup.s_ageGatePassed);
        Assert.DoesNotContain(ADBMobile.Actions, a => a.name == "age_gate_passed");

        // Reopened, it is rebuilt without the old years, and a pick at once wins over its opening snap.
        TestScene.Do("tap AgeGateFailureClose", "tap InstructionsButton");
        // This pick comes straight after reopening with no wait. It must win over the snap the
        // gate makes on opening.
        Pick(scene, born);
        // The year panel still has 100 children, not 200, so the years from the first opening were
        // removed.
        Assert.Equal(100, scene.AgeGate.yearSelector.m_PanelScroll.transform.childCount);
        // The year entry sits at 40 plus 40 for each year back.
        Assert.Equal(40 + 40 * (DateTime.Now.Year - born.Year), scene.AgeGate.yearSelector.m_PanelScroll.transform.localPosition.y);
        TestScene.Do("tap AgeGateOK", "wait 1");
        Assert.True(scene.AgeGateSuccess.gameObject.activeSelf);
        Assert.True(Startup.s_ageGatePassed);
    }
}
