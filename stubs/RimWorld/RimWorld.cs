/*
 * A plain stand-in for RimWorld's Verse types and UnityEngine's IMGUI events, not the game: only what
 * the mod calls and what the example needs to drive it. Patched methods are kept from inlining so
 * that Harmony's prefixes run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Verse
{
    public class StaticConstructorOnStartup : Attribute { }

    public abstract class GameComponent
    {
        public virtual void GameComponentOnGUI() { }
    }

    public class Game
    {
        public List<GameComponent> components = new List<GameComponent>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitNewGame() { }
    }

    public static class Current
    {
        public static Game Game { get; set; }
    }

    public class Letter
    {
        public string label;
    }

    public class LetterStack
    {
        private List<Letter> letters = new List<Letter>();

        public IReadOnlyList<Letter> LettersListForReading => letters;

        public void ReceiveLetter(Letter let) => letters.Add(let);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveLetter(Letter let) => letters.Remove(let);
    }

    public static class Messages
    {
        static string opened;

        public static bool Click(string text)
        {
            opened = null;
            Notify_MessageClick(text);
            return opened == text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Notify_MessageClick(string text) => opened = text;
    }
}

namespace UnityEngine
{
    public enum EventType { MouseDown, MouseUp }

    public class Event
    {
        public static Event current;
        public EventType type;
        public int button;
    }
}
