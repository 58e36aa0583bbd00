// The start: does the engine host's part. Loads the Loading scene, then reads typed commands from stdin,
// one a line (see Host.Execute), and runs frames. End of input quits.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Boot();
        string line;
        while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            try
            {
                string output = Host.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                Console.Error.WriteLine(e);
            }
        }
        return 0;
    }
}
