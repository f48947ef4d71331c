/*
 * Loads one program's game assembly by name, builds its ZombieHunterGame and then drives it by
 * hand. Each frame runs the SDL event loop, then MonoGame's private DoUpdate and DoDraw, all with
 * a GameTime made here, so game time depends only on how many frames a test asks for. Press, Flick
 * and Select build pad gestures out of those frames. Get and Set read or write private members by
 * reflection, to inspect screens or to force game states. The constructor resets process-wide
 * statics, so tests in this assembly run one at a time.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using XELibrary;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZombieHunter.Tests
{
    /// <summary>
    /// Runs one program's ZombieHunterGame frame by frame (1/60 s each) on the stand-in pad.
    /// </summary>
    public sealed class Harness : IDisposable
    {
        public readonly Game Game;
        public readonly string Program;
        public readonly string Storage;
        readonly Assembly assembly;
        readonly object platform;
        readonly MethodInfo pump;
        readonly MethodInfo doUpdate;
        readonly MethodInfo doDraw;
        TimeSpan total;

        /// <summary>
        /// Without a storage argument each harness gets a new temporary folder; passing an earlier
        /// harness's Storage lets a second game read what the first one saved. The environment
        /// variable and the Gamer and Guide fields are set before the game type is created, so they
        /// are already in place while it is constructed.
        /// </summary>
        public Harness(string program, bool trial = true, string storage = null)
        {
            Program = program;
            Storage = storage ?? Directory.CreateTempSubdirectory("zh-storage").FullName;
            Environment.SetEnvironmentVariable("ZOMBIEHUNTER_STORAGE", Storage);
            Gamer.SignedInGamers.Clear();
            Guide.trialMode = trial;
            Guide.messageBoxAnswer = null;
            StartupHook.Initialize();
            assembly = Assembly.Load("ZombieHunter" + program);
            Game = (Game)Activator.CreateInstance(assembly.GetType("ZombieHunter.ZombieHunterGame"));
            // One real frame runs the game's initialization, so its components and services exist
            // before frames are driven by hand.
            Game.RunOneFrame();
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            pump = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            doUpdate = typeof(Game).GetMethod("DoUpdate", BindingFlags.NonPublic | BindingFlags.Instance);
            doDraw = typeof(Game).GetMethod("DoDraw", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public void Frames(int count)
        {
            // TicksPerSecond / 60 is integer division: 10,000,000 / 60 gives 166,666 ticks, so 60
            // frames add up to 9,999,960 ticks, 40 short of a second.
            TimeSpan step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            for (int i = 0; i < count; i++)
            {
                pump.Invoke(platform, null);
                total += step;
                GameTime time = new GameTime(total, step);
                doUpdate.Invoke(Game, new object[] { time });
                doDraw.Invoke(Game, new object[] { time });
            }
        }

        /// <summary>Presses and releases a pad button, a few frames each.</summary>
        public void Press(int button)
        {
            // Three frames down and three up make six frames per press. The frames up let a later
            // press of the same button count as new wherever a screen checks for the frame the
            // button goes down.
            StartupHook.Button(button, true);
            Frames(3);
            StartupHook.Button(button, false);
            Frames(3);
        }

        public void Axis(int axis, float value)
        {
            // The value stays until it is set again, so a caller that holds an axis must set it
            // back to 0.
            StartupHook.Axis(axis, value);
        }

        /// <summary>Pushes a stick or trigger and lets it go.</summary>
        public void Flick(int axis, float value)
        {
            StartupHook.Axis(axis, value);
            Frames(3);
            StartupHook.Axis(axis, 0);
            Frames(3);
        }

        /// <summary>Skips the splash and presses START on the title.</summary>
        public void StartMenu()
        {
            Frames(2);
            Press(StartupHook.ButtonA);
            Press(StartupHook.ButtonStart);
        }

        /// <summary>Moves the menu cursor down from the top to the entry and selects it.</summary>
        public void Select(int entry)
        {
            // Each step is a six-frame flick; the count reaches the entry only if the cursor
            // starts at the top.
            for (int i = 0; i < entry; i++)
                Flick(StartupHook.AxisLeftY, 1);
            Press(StartupHook.ButtonA);
        }

        /// <summary>From the start: Play, through the menu's exit slide, past the level's start delay.</summary>
        public object Play()
        {
            StartMenu();
            // A picks the menu's first entry, Play; 140 frames are about 2.3 seconds.
            Press(StartupHook.ButtonA);
            Frames(140);
            return Top;
        }

        public object Player
        {
            get { return Get(Service("IPlayingState"), "player"); }
        }

        public IGameStateManager Manager
        {
            get { return (IGameStateManager)Game.Services.GetService(typeof(IGameStateManager)); }
        }

        public GameState Top
        {
            get { return Manager.State; }
        }

        public string TopName
        {
            get { return Manager.State.GetType().Name; }
        }

        public object Service(string interfaceName)
        {
            return Game.Services.GetService(assembly.GetType("ZombieHunter." + interfaceName));
        }

        public static object Get(object target, string name)
        {
            // Each level of the hierarchy is searched with DeclaredOnly, so private members
            // declared in a base class are found too. At each level a field wins over a property
            // of the same name. When no level has the name, a MissingMemberException names the
            // runtime type.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, all);
                if (f != null)
                    return f.GetValue(target);
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null)
                    return p.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        public static void Set(object target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, all);
                if (f != null) { f.SetValue(target, value); return; }
                PropertyInfo p = t.GetProperty(name, all);
                // A property without a setter is passed over, and the search goes on in the base
                // types.
                if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        public object Get(string name)
        {
            return Get(Game, name);
        }

        public void Set(string name, object value)
        {
            Set(Game, name, value);
        }

        public void Dispose()
        {
            // Only the game is disposed; the Storage folder stays, which lets a later harness
            // reuse it.
            Game.Dispose();
        }
    }
}
