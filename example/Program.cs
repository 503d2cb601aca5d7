using System;

// The start: builds the scene, then plays each line of standard input and prints its status line.
SceneHost host = new SceneHost();
string line;
while ((line = Console.ReadLine()) != null)
{
    string status = host.Run(line);
    if (status != null)
    {
        Console.WriteLine(status);
    }
}
