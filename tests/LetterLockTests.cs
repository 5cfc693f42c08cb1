/*
 * Checks the mod against the stubs: the static constructor starts the mod and a new game once, and
 * the facts test the Harmony prefixes, the single component, and how mouse events set and clear
 * the static rightClickFlag that letter removal and message clicks depend on. Because the flag is
 * shared, several facts send a release first or last to start or leave it clear.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using HarmonyLib;
using LetterLockMod;
using UnityEngine;
using Verse;
using Xunit;

public class LetterLockTests
{
    /// <summary>
    /// Runs once before the first fact, so the mod starts and one game exists for every fact.
    /// </summary>
    static LetterLockTests()
    {
        foreach (var type in typeof(LetterLockGameComponent).Assembly.GetTypes()
                     .Where(t => t.IsDefined(typeof(StaticConstructorOnStartup))))
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        Current.Game = new Game();
        Current.Game.InitNewGame();
    }

    /// <summary>
    /// Mimics a GUI pass: Event.current is set, then each game component's OnGUI reads it; button 1
    /// is the right button.
    /// </summary>
    static void Mouse(EventType type, int button)
    {
        Event.current = new Event { type = type, button = button };
        foreach (var component in Current.Game.components)
            component.GameComponentOnGUI();
    }

    static LetterStack Stack(params string[] labels)
    {
        var stack = new LetterStack();
        foreach (var label in labels)
            stack.ReceiveLetter(new Letter { label = label });
        return stack;
    }

    static string Labels(LetterStack stack) => string.Join(",", stack.LettersListForReading.Select(l => l.label));

    [Fact]
    public void StartPatchesRemovalAndMessageClicks()
    {
        foreach (var method in new[] { AccessTools.Method(typeof(LetterStack), "RemoveLetter"), AccessTools.Method(typeof(Messages), "Notify_MessageClick") })
            Assert.Contains(Harmony.GetPatchInfo(method).Prefixes, p => p.owner == "com.yourname.letterlockmod");
    }

    [Fact]
    public void NewGameHoldsOneComponent()
    {
        Assert.Single(Current.Game.components.OfType<LetterLockGameComponent>());
    }

    [Fact]
    public void RightPressSetsFlagAndAnyReleaseClearsIt()
    {
        Mouse(EventType.MouseDown, 0);
        Assert.False(LetterLockGameComponent.rightClickFlag);
        // A left press leaves the flag clear and a right press sets it, but a release of any
        // button, even the left, clears it.
        Mouse(EventType.MouseDown, 1);
        Assert.True(LetterLockGameComponent.rightClickFlag);
        Mouse(EventType.MouseUp, 0);
        Assert.False(LetterLockGameComponent.rightClickFlag);
    }

    [Fact]
    public void RemovalWithoutRightPressKeepsLetter()
    {
        // The release clears any flag left by earlier facts, so this removal happens without a
        // right press.
        Mouse(EventType.MouseUp, 1);
        var stack = Stack("a", "b");
        stack.RemoveLetter(stack.LettersListForReading[0]);
        Assert.Equal("a,b", Labels(stack));
    }

    [Fact]
    public void RightClickDismissesLetterAndEarlierOnesThenClearsFlag()
    {
        var stack = Stack("a", "b", "c", "d", "e");
        Mouse(EventType.MouseDown, 1);
        // Removing "c" at index 2 also drops "a" and "b" before it, leaving "d,e".
        stack.RemoveLetter(stack.LettersListForReading[2]);
        Assert.Equal("d,e", Labels(stack));
        Assert.False(LetterLockGameComponent.rightClickFlag);

        Mouse(EventType.MouseDown, 1);
        // A letter not on the stack removes nothing, yet the flag is still cleared.
        stack.RemoveLetter(new Letter { label = "x" });
        Assert.Equal("d,e", Labels(stack));
        Assert.False(LetterLockGameComponent.rightClickFlag);
    }

    [Fact]
    public void MessageClickOpensOnlyWithRightPress()
    {
        Mouse(EventType.MouseUp, 1);
        // The stub's Click returns true only if Notify_MessageClick ran and stored the text, so
        // false means the call was skipped.
        Assert.False(Messages.Click("m"));
        Mouse(EventType.MouseDown, 1);
        Assert.True(Messages.Click("m"));
        Mouse(EventType.MouseUp, 1);
    }
}
