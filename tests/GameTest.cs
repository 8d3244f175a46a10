// Test helper: every test starts the game afresh, as `dotnet run --project example` does, with the game's static
// state as it was before any scene ran (the game keeps singletons and GlobalVariables in statics), and drives it
// with the example host's own commands. Tests run one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = typeof(GlobalVariables).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

    protected readonly string started;

    protected GameTest() : this(null) { }

    protected GameTest(string prefsFile)
    {
        foreach (KeyValuePair<FieldInfo, object> field in initialStatics) field.Key.SetValue(null, field.Value);
        started = Commands.Start(prefsFile);
    }

    // Runs the commands, one a line, and returns all they printed.
    protected static string Run(params string[] lines)
    {
        return string.Concat(lines.Select(Commands.Run));
    }

    protected static GameObject Obj(string path)
    {
        return Scenes.FindAny(path);
    }
}
