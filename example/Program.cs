// Loads the menu, then plays the script of input read from standard input until it ends or the game quits.
using System;
using UnityEngine;

Play.Start();
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    Play.Run(line);
}
