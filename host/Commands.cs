/*
 * Reads one script line, dispatches it by its first word to the StandIn time, key and pointer
 * calls, and then lets the game run for SettleSeconds. Blank lines and lines starting with # are
 * skipped, unknown words print a message, and wait advances time only by its own argument. Number
 * reads the numeric arguments.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BubbleHost
{
    /// <summary>
    /// The input commands, one a line: what a player's touch would deliver ("push type": the app
    /// comes to the front from a tapped notification of that LocalPushManager.PushType; "back": the
    /// device's back key).
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Game seconds run after each handled command other than wait.
        /// </summary>
        public const float SettleSeconds = 1f;

        public static void Run(string line)
        {
            // Runs of spaces count as one separator because empty entries are dropped.
            string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return;
            }
            switch (parts[0])
            {
                case "wait":
                    StandIn.RunSeconds(Number(parts, 1));
                    return;
                case "click":
                    // The name is the rest of the line joined with single spaces, so "click Play
                    // Button" looks for "Play Button"; GameObject.Find only finds active objects.
                    string name = string.Join(" ", parts, 1, parts.Length - 1);
                    GameObject target = GameObject.Find(name);
                    if (target == null || !StandInInput.Click(target))
                    {
                        Console.WriteLine("no clickable object named " + name);
                    }
                    break;
                case "push":
                    // The number is truncated to an int, so "push 2.7" delivers 2; two frames run
                    // before focus returns.
                    GamePushReceiver.DeliverPushForTest((int)Number(parts, 1));
                    StandIn.RunFrames(2);
                    StandIn.SendApplicationFocus(true);
                    break;
                case "back":
                    StandIn.PressKey(KeyCode.Escape);
                    break;
                case "down":
                    // The pointer state is set before the input event, both with the same
                    // coordinates.
                    StandIn.SetPointer(true, new Vector2(Number(parts, 1), Number(parts, 2)));
                    StandInInput.PointerDown(new Vector2(Number(parts, 1), Number(parts, 2)));
                    break;
                case "drag":
                    StandIn.SetPointer(true, new Vector2(Number(parts, 1), Number(parts, 2)));
                    StandInInput.PointerDrag(new Vector2(Number(parts, 1), Number(parts, 2)));
                    break;
                case "up":
                    StandIn.SetPointer(false, new Vector2(Number(parts, 1), Number(parts, 2)));
                    StandInInput.PointerUp(new Vector2(Number(parts, 1), Number(parts, 2)));
                    break;
                default:
                    Console.WriteLine("unknown command " + parts[0]);
                    return;
            }
            StandIn.RunSeconds(SettleSeconds);
        }

        private static float Number(string[] parts, int index)
        {
            // A missing argument reads as 0, so a bare "wait" runs zero seconds; invariant culture
            // parses "0.5" on any locale, and non-numeric text throws FormatException.
            return index < parts.Length ? float.Parse(parts[index], CultureInfo.InvariantCulture) : 0f;
        }
    }
}
