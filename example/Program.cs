using System;

// Starts the game scene and reads commands from standard input; --editor runs it as the editor.
Play.Start(editor: Array.IndexOf(args, "--editor") >= 0);
Console.WriteLine(Play.Help);
string line;
while ((line = Console.ReadLine()) != null)
{
    string output = Play.Run(line);
    if (output != "") Console.Write(output.EndsWith("\n") ? output : output + "\n");
}
