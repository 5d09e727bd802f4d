// Plays the game from typed commands, one a line (see README.md).
using System;

Game.Start();
string line;
while (!Game.quit && (line = Console.ReadLine()) != null)
{
    Game.Run(line);
}
