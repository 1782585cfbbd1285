using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;
using ZeroFramework;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test body runs in a load context of its own, so the game's static singletons start anew,
/// with a new save folder unless one is given. Play drives the program as host/ does.
/// </summary>
public static class TestGame
{
    static bool started;

    class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            return name.Name is "Stubs" or "Game" or "Host" or "LitJson" or "Tests"
                ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    public static string NewDataDir()
    {
        return Directory.CreateTempSubdirectory("game").FullName;
    }

    /// <summary>Runs a lambda that captures nothing in a fresh context; GAME_DATA_DIR is dataDir.</summary>
    public static void Isolated(Action body, string dataDir = null)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir ?? NewDataDir());
        Type type = new Context().LoadFromAssemblyPath(typeof(TestGame).Assembly.Location).GetType(body.Method.DeclaringType.FullName);
        object target = body.Target == null ? null : type.GetField("<>9").GetValue(null);
        try
        {
            type.GetMethod(body.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    /// <summary>Starts the program on the first call, then runs the script's lines; returns what it printed.</summary>
    public static string Play(string script)
    {
        if (!started)
        {
            started = true;
            Program.Start();
        }
        StringWriter output = new StringWriter();
        foreach (string line in script.Split('\n'))
        {
            Program.Command(line, output);
        }
        return output.ToString();
    }

    /// <summary>
    /// Before the start: a player past the tutorial at the mission, with a mold weapon of its type
    /// equipped on each lineup hero.
    /// </summary>
    public static void Veteran(int missionId = 90003)
    {
        DataUtils.SaveData("firstGamePlot", 1);
        DataUtils.SaveData("newGuideGroup", -1);
        DataUtils.SaveData("missionId", missionId);
        List<int> heroes = MissionComponent.Instance.CurHeroIds;
        for (int i = 0; i < heroes.Count; i++)
        {
            WeaponType type = HeroConfMgr.Instance.GetModel(heroes[i]).type;
            WeaponsConf conf = WeaponsConfMgr.Instance.GetAllModel(w => w.type == type && w.mould == WeaponMoldType.Mold)[0];
            WeaponComponent.Instance.AddWeapon(new WeaponInfo { id = "w" + i, bowRod = "w" + i, templateId = conf.id, index = i, atk = 20, curDurability = 100, maxDurability = 100 });
        }
    }
}
