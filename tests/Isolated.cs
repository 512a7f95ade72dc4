using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

// The game keeps its state in statics (singletons, panels' Instance fields), as a Unity game does.
// Each test body runs in a fresh AssemblyLoadContext holding its own copy of the game, so every
// run is a new start of the program, with the save folder the test gives.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Isolated
{
    /// <summary>
    /// Runs a non-capturing lambda of a test class in a fresh copy of the game; the save folder is
    /// new unless given, so two runs with the same folder are two starts on one save.
    /// </summary>
    public static void Run(Action body, string saveDir = null)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveDir ?? NewSaveDir());
        var context = new GameContext();
        Assembly tests = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location);
        MethodBase method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
        object target = null;
        if (!method.IsStatic)
        {
            FieldInfo single = method.DeclaringType.GetField("<>9", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            target = single != null ? single.GetValue(null) : Activator.CreateInstance(method.DeclaringType);
        }
        try
        {
            method.Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    public static string NewSaveDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Loads the game, the tests and Newtonsoft.Json anew; the runtime and xunit are shared.</summary>
    class GameContext : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            bool own = name.Name == "Game" || name.Name == "Game.Tests" || name.Name == "Newtonsoft.Json";
            return own && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}

/// <summary>The start as its users run it: the host reads typed commands and prints what happens.</summary>
public static class Game
{
    /// <summary>
    /// A player who has been through the tutorial: every guide flag of the save is cleared, so the
    /// start opens the home screen and no chapter opens by itself. Call it before Play.
    /// </summary>
    public static void Returning()
    {
        GuideDataParam guide = SingletonBase<PlayerGuideData>.Instance.guideData;
        foreach (FieldInfo field in typeof(GuideDataParam).GetFields())
        {
            if (field.FieldType == typeof(bool)) field.SetValue(guide, false);
        }
    }

    /// <summary>
    /// Runs the commands through the host and returns what it printed; each line "check" runs the
    /// next of the given checks there, between the commands.
    /// </summary>
    public static string Play(string commands, params Action[] checks)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Player.Host.Run(new CheckReader(commands, checks));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    private class CheckReader : StringReader
    {
        private readonly Action[] checks;
        private int next;

        public CheckReader(string commands, Action[] checks) : base(commands)
        {
            this.checks = checks;
        }

        public override string ReadLine()
        {
            string line = base.ReadLine();
            if (line != "check") return line;
            checks[next++]();
            return "";
        }
    }
}
