using System;
using Xunit;
using Xunit.Abstractions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZombieHunter.Tests
{
    public class ScratchTests
    {
        readonly ITestOutputHelper o;
        public ScratchTests(ITestOutputHelper o) { this.o = o; }

        [Theory]
        [InlineData("001")]
        [InlineData("002")]
        public void Scratch(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.Frames(2);
                h.Press(StartupHook.ButtonA);
                h.Press(StartupHook.ButtonStart);
                o.WriteLine(h.TopName);
                h.Frames(80);
                h.Press(StartupHook.ButtonA);
                h.Frames(100);
                o.WriteLine(h.TopName);
                object ps = h.Top;
                object player = Harness.Get(ps, "player");
                o.WriteLine("pos " + Harness.Get(player, "Position") + " level " + Harness.Get(ps, "Level"));
                h.Frames(70);
                h.Axis(StartupHook.AxisLeftY, -1);
                h.Frames(30);
                h.Axis(StartupHook.AxisLeftY, 0);
                h.Axis(StartupHook.AxisRightX, 1);
                h.Frames(30);
                h.Axis(StartupHook.AxisRightX, 0);
                o.WriteLine("pos " + Harness.Get(player, "Position") + " yaw " + ((XELibrary.Camera)h.Get("Camera")).cameraYaw);
                var weapons = (Array)Harness.Get(ps, "weapon");
                object w0 = weapons.GetValue(0);
                o.WriteLine("clip " + Harness.Get(w0, "BulletsInClip"));
                h.Axis(StartupHook.AxisRightTrigger, 1); h.Frames(3); h.Axis(StartupHook.AxisRightTrigger, 0); h.Frames(10);
                o.WriteLine("clip " + Harness.Get(w0, "BulletsInClip"));
                var zombies = (System.Collections.IList)Harness.Get(ps, "zombies");
                h.Frames(600);
                o.WriteLine("zombies " + zombies.Count + " health " + Harness.Get(player, "Health"));
                foreach (object z in zombies) o.WriteLine("  z " + Harness.Get(z, "Position") + " alive " + Harness.Get(z, "IsAlive") + " chasing " + Harness.Get(z, "Chasing"));
                o.WriteLine(h.TopName);
            }
        }
    }
}
