// The host program: plays the part of the Unity player. It loads the first scene and runs the commands read
// from standard input (see Host).
using System;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Run(Console.In);
        }
    }
}
