// The start: builds the scene, then runs the mouse commands read from standard input, one a line.
using System;

var scene = Scene.Build();
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Console.Write(scene.Command(line));
}
