/*
 * Stands in for the game: starts the mod, begins a new game and feeds it the player's input, one
 * command a line, printing the letter stack after each.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Verse;

// Runs the class constructor of each type in the mod's assembly marked StaticConstructorOnStartup,
// as the game does at load, so the mod starts before the new game and any input.
foreach (var type in typeof(LetterLockMod.LetterLockGameComponent).Assembly.GetTypes()
             .Where(t => t.IsDefined(typeof(StaticConstructorOnStartup))))
    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
Current.Game = new Game();
Current.Game.InitNewGame();
var stack = new LetterStack();

string line;
while ((line = Console.ReadLine()) != null)
{
    // The split keeps everything after the first space, so "letter Big news" gives the label "Big
    // news"; a bare command gets an empty argument.
    var words = line.Split(' ', 2);
    var arg = words.Length > 1 ? words[1] : "";
    switch (words[0])
    {
        case "letter":
            stack.ReceiveLetter(new Letter { label = arg });
            break;
        case "down":
        case "up":
            // "down 1" sends a right press; a non-numeric argument makes int.Parse throw.
            Event.current = new Event { type = words[0] == "down" ? EventType.MouseDown : EventType.MouseUp, button = int.Parse(arg) };
            foreach (var component in Current.Game.components)
                component.GameComponentOnGUI();
            break;
        case "dismiss":
            // With no letter of that label, a new Letter is passed, which the stack does not hold.
            stack.RemoveLetter(stack.LettersListForReading.FirstOrDefault(l => l.label == arg) ?? new Letter { label = arg });
            break;
        case "message":
            // "message dropped" means Notify_MessageClick did not run.
            Console.WriteLine(Messages.Click(arg) ? "message opened" : "message dropped");
            break;
        default:
            Console.WriteLine("usage: letter LABEL | down N | up N | dismiss LABEL | message TEXT");
            break;
    }
    Console.WriteLine("letters: " + string.Join(", ", stack.LettersListForReading.Select(l => l.label)));
}
