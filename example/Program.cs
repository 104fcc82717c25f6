// The start: builds the scene, then runs the mouse commands read from standard input, one a line.
// An optional argument seeds the game; without one, each run is a new game.
using System;

var scene = Scene.Build(args.Length > 0 ? int.Parse(args[0]) : Random.Shared.Next());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Console.Write(scene.Command(line));
}
