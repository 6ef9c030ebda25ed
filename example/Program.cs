using System;

namespace Example
{
    // The start: builds the scene in the 2D view, then runs one frame for each line of standard input
    // and prints the camera. The optional argument sets the version, e.g. AIMR.
    public static class Program
    {
        public static void Main(string[] args)
        {
            var scene = new Scene(args.Length > 0 ? args[0] : null);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    Console.WriteLine(scene.Frame(line));
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("not a frame: " + line);
                }
            }
        }
    }
}
