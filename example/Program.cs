/*
 * Runs the example as a console loop. Each input line may name a frame count, inputs to hold and
 * Lose; the line is run for that many 0.05 s frames and the status is printed. Quitting or the end
 * of input stops the loop.
 */
using System;
using System.Linq;
using Rewired;
using UnityEngine;

namespace GGJ2021
{
    // Plays Unity's part: loads the scene, feeds each line of input to the player and runs the frames.
    public static class Program
    {
        public const float Step = 0.05f;

        public static void Main()
        {
            var scene = GameScene.Load();
            var quit = false;
            Application.quitting += () => quit = true;
            // This first frame runs Awake, OnEnable, Start and Update on each enabled behaviour
            // before the controls are enabled.
            Engine.Frame(Step);
            scene.manager.EnableControls();

            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
                // For example, "10 Vertical=-1" runs ten frames; "0" runs none but still prints
                // the status; with no leading number the line runs one frame.
                var frames = words.Count > 0 && int.TryParse(words[0], out var count) ? count : 1;
                if (words.Remove("Lose"))
                {
                    Messenger.Broadcast(Events.OnGameLose);
                }

                // Every integer word is dropped. "Vertical=-1" holds -1 and a bare "Action" holds
                // 1; a value after = that will not parse makes float.Parse throw.
                ReInput.players.GetPlayer(0).Hold(words.Where(w => !int.TryParse(w, out _)).Select(w => w.Split('='))
                    .Select(p => (p[0], p.Length > 1 ? float.Parse(p[1]) : 1f)).ToArray());
                for (var i = 0; i < frames && !quit; i++)
                {
                    Engine.Frame(Step);
                }

                Console.WriteLine(scene.Status());
            }
        }
    }
}
