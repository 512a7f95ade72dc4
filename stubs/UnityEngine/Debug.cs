// Stand-in for UnityEngine's Debug (Unity can't run here): the console is standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + (message == null ? "Null" : message.ToString()));
        }

        /// <summary>Prints an exception as Unity's console does: type and message, then the first stack lines.</summary>
        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
            if (exception.StackTrace == null) return;
            string[] lines = exception.StackTrace.Split('\n');
            for (int i = 0; i < lines.Length && i < 4; i++)
            {
                // The frames of the reflection call that sent the message are the engine's, not the game's.
                if (lines[i].Contains("System.Reflection.") || lines[i].Contains("InvokeStub_")) break;
                Console.WriteLine(lines[i].TrimEnd('\r'));
            }
        }
    }
}
