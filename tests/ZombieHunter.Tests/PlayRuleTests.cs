/*
 * Drives a started level in each program through simulated input and checks the outcomes by
 * reading and writing members by name through Harness. Each test builds a Harness for one program
 * and calls Play to get the playing state. It then places things or sets health, clips and bounty
 * directly, runs frames or presses buttons, and asserts on the fields that result. Two helpers
 * reach into the playing state: one calls its non-public AddZombie and returns the new enemy, the
 * other takes an entry from its weapon array. Where the two programs differ, the tests branch on
 * the program name.
 */
using System;
using System.Collections;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using XELibrary;
using static StartupHook;

namespace ZombieHunter.Tests
{
    /// <summary>
    /// The rules of a level in each program's PlayingState: weapons, shots and the knife, enemies,
    /// rescues and parts, power-ups.
    /// </summary>
    public class PlayRuleTests
    {
        /// <summary>
        /// The list is fetched before the call and its last element read after it, so the returned
        /// enemy is correct only if AddZombie appends to that same list object.
        /// </summary>
        static object AddZombie(object playing, Vector3 position)
        {
            IList zombies = (IList)Harness.Get(playing, "zombies");
            playing.GetType().GetMethod("AddZombie", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(Vector3) })
                .Invoke(playing, new object[] { position });
            return zombies[zombies.Count - 1];
        }

        static object Weapon(object playing, int index)
        {
            return ((Array)Harness.Get(playing, "weapon")).GetValue(index);
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void WeaponsDryFireReloadAndSwitch(string program)
        {
            using (Harness h = new Harness(program))
            {
                object playing = h.Play();
                object pistol = Weapon(playing, 0);
                SoundManager sound = (SoundManager)h.Get("sound");

                // With an empty clip, a trigger flick sets the dry-fire flag and the clip stays at
                // zero instead of going negative.
                Harness.Set(pistol, "BulletsInClip", 0);
                h.Flick(AxisRightTrigger, 1);
                Assert.True((bool)Harness.Get(playing, "dryFire"));
                Assert.Equal(0, Harness.Get(pistol, "BulletsInClip"));

                // 002 pays for a clip from the bounty; 001 loads it from the ammo reserve.
                if (program == "002")
                {
                    // In 002 an X press with the level's starting bounty starts no reload. Once
                    // the bounty is 250, the next press does, and the clip costs 100 (250 − 100 =
                    // 150).
                    h.Press(ButtonX);
                    Assert.False((bool)Harness.Get(playing, "isReloading"));
                    Harness.Set(h.Player, "Bounty", 250);
                }
                h.Press(ButtonX);
                Assert.True((bool)Harness.Get(playing, "isReloading"));
                h.Frames(60);
                Assert.Equal(10, Harness.Get(pistol, "BulletsInClip"));
                Assert.False((bool)Harness.Get(playing, "dryFire"));
                if (program == "002")
                    Assert.Equal(150, Harness.Get(h.Player, "Bounty"));
                else
                    Assert.Equal(15, Harness.Get(h.Player, "TotalAmmo"));

                // With autoReload on, an empty clip starts a reload within two frames without any
                // X press.
                h.Set("autoReload", true);
                Harness.Set(pistol, "BulletsInClip", 0);
                h.Frames(2);
                Assert.True((bool)Harness.Get(playing, "isReloading"));

                // B steps the weapon index 0 → 1 → 0, and the first switch cancels the reload that
                // was running.
                h.Press(ButtonB);
                Assert.Equal(1, Harness.Get(h.Player, "WeaponIndex"));
                Assert.False((bool)Harness.Get(playing, "isReloading"));
                h.Press(ButtonB);
                Assert.Equal(0, Harness.Get(h.Player, "WeaponIndex"));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void BodyShotHurtsHeadShotKillsKnifeCuts(string program)
        {
            using (Harness h = new Harness(program))
            {
                object playing = h.Play();
                Camera camera = (Camera)h.Get("Camera");
                Vector3 eye = (Vector3)Harness.Get(h.Player, "Position");
                // The enemy stands 12 units ahead and 1.9 below the player's position. With yaw 0
                // and pitch −8 the shot lands on the body, and being hit makes it chase.
                object body = AddZombie(playing, eye + new Vector3(0, -1.9f, -12));
                camera.cameraYaw = 0;
                camera.cameraPitch = -8;
                h.Flick(AxisRightTrigger, 1);
                Assert.Equal(75, Harness.Get(body, "Health"));
                Assert.True((bool)Harness.Get(body, "IsAlive"));
                Assert.True((bool)Harness.Get(body, "Chasing"));

                // 001's pistol takes 70 from the head, 002's 100.
                Harness.Set(body, "health", 60);
                Harness.Set(body, "Position", eye + new Vector3(0, -1.9f, -12));
                camera.cameraPitch = 0;
                h.Frames(10);
                // The enemy is put back at the same spot after the ten frames, so it stands where
                // the level (pitch 0) shot points when the trigger is pulled.
                Harness.Set(body, "Position", eye + new Vector3(0, -1.9f, -12));
                h.Flick(AxisRightTrigger, 1);
                // Health 60 is below both head-shot values (70 and 100), so the enemy dies in
                // either program. The 60 frames let the 200 points reach the bounty.
                Assert.True((bool)Harness.Get(body, "IsDying"));
                Assert.Equal(1, Harness.Get(playing, "hit"));
                Assert.Equal(200, Harness.Get(playing, "pointsAdded"));
                h.Frames(60);
                Assert.Equal(200, Harness.Get(h.Player, "Bounty"));

                object cut = AddZombie(playing, eye + new Vector3(0, -1.9f, -4));
                h.Frames(1);
                h.Press(ButtonRightStick);
                Assert.Equal(70, Harness.Get(cut, "Health"));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void EnemiesSpawnAtTheLevelsPointsAndAttack(string program)
        {
            using (Harness h = new Harness(program))
            {
                object playing = h.Play();
                IList zombies = (IList)Harness.Get(playing, "zombies");
                Vector3[] points = (Vector3[])((IList)Harness.Get(playing, "spawnPoints"))[0];
                int count = zombies.Count;
                // Runs at most 400 frames and stops as soon as the list grows. The newest enemy
                // must then lie within 0.5 of a point in spawn set 0. If nothing spawns, the last
                // entry is an enemy that was already there.
                for (int i = 0; i < 400 && zombies.Count == count; i++)
                    h.Frames(1);
                Vector3 at = (Vector3)Harness.Get(zombies[zombies.Count - 1], "Position");
                Assert.Contains(points, p => Vector3.Distance(p, at) < 0.5f);

                Vector3 eye = (Vector3)Harness.Get(h.Player, "Position");
                // At 4 units the enemy reaches the attacking state within 62 frames, and the
                // player's health reads 90 afterward.
                object biter = AddZombie(playing, eye + new Vector3(0, -1.9f, -4));
                h.Frames(62);
                Assert.True((bool)Harness.Get(biter, "IsAttacking"));
                Assert.Equal(90, Harness.Get(h.Player, "Health"));
            }
        }

        [Fact]
        public void SurvivorIsSavedByHoldingY()
        {
            using (Harness h = new Harness("002"))
            {
                object playing = h.Play();
                object survivor = ((IList)Harness.Get(playing, "survivors"))[0];
                object dead = AddZombie(playing, (Vector3)Harness.Get(survivor, "Position"));
                Harness.Set(dead, "IsAlive", false);
                Harness.Set(dead, "IsDying", true);
                Harness.Set(dead, "DeathCounter", 1000);
                h.Frames(10);
                Assert.Equal(100, Harness.Get(survivor, "Health"));
                // The player stands 2 units beside the survivor, with the same 1.9 height offset
                // used elsewhere. Y is held, not pressed: after 120 frames the survivor is still
                // alive, and only after 70 more is it counted saved, worth 500 points.
                Harness.Set(h.Player, "Position", (Vector3)Harness.Get(survivor, "Position") + new Vector3(2, 1.9f, 0));
                StartupHook.Button(ButtonY, true);
                h.Frames(120);
                Assert.True((bool)Harness.Get(survivor, "IsAlive"));
                h.Frames(70);
                StartupHook.Button(ButtonY, false);
                Assert.False((bool)Harness.Get(survivor, "IsAlive"));
                Assert.Equal(1, Harness.Get(playing, "survivorsSaved"));
                Assert.Equal(500, Harness.Get(playing, "pointsAdded"));
            }
        }

        [Fact]
        public void PartIsCollectedWithYAndTheTeleporterWantsFour()
        {
            using (Harness h = new Harness("001"))
            {
                object playing = h.Play();
                // In 001 the first entry of survivors is a part. One Y press next to it collects
                // it and raises survivorsSaved.
                object part = ((IList)Harness.Get(playing, "survivors"))[0];
                Harness.Set(h.Player, "Position", (Vector3)Harness.Get(part, "Position") + new Vector3(2, 1.9f, 0));
                h.Press(ButtonY);
                Assert.False((bool)Harness.Get(part, "IsAlive"));
                Assert.Equal(1, Harness.Get(playing, "survivorsSaved"));

                // With only one part collected, Y at the first teleport point leaves the game in
                // PlayingState and zombiesKilled false.
                Harness.Set(h.Player, "Position", ((Vector3[])Harness.Get(playing, "teleportPoints"))[0]);
                h.Press(ButtonY);
                Assert.Equal("PlayingState", h.TopName);
                Assert.False((bool)Harness.Get(playing, "zombiesKilled"));
            }
        }

        [Theory, InlineData("001", 1), InlineData("002", 3)]
        public void PowerUpIsPickedUp(string program, int type)
        {
            using (Harness h = new Harness(program))
            {
                object playing = h.Play();
                // The power-up is armed by hand on the player's position, with a radius-2 sphere
                // and the model matching its type. Two frames then let the pickup happen.
                object powerUp = Harness.Get(playing, "powerUp");
                Vector3 at = (Vector3)Harness.Get(h.Player, "Position");
                Harness.Set(h.Player, "Health", 40);
                Harness.Set(powerUp, "Type", type);
                Harness.Set(powerUp, "Position", at);
                Harness.Set(powerUp, "BoundSphere", new BoundingSphere(at, 2));
                Harness.Set(powerUp, "Model", ((Array)Harness.Get(playing, "pickupItemModels")).GetValue(type));
                Harness.Set(powerUp, "IsAlive", true);
                h.Frames(2);
                Assert.False((bool)Harness.Get(powerUp, "IsAlive"));
                Assert.True((bool)Harness.Get(Harness.Get(playing, "currentPowerUp"), "IsActive"));
                // Type 1 in 001 raises health from 40 to 100; type 3 in 002 leaves the bounty at
                // 2000.
                if (program == "001")
                    Assert.Equal(100, Harness.Get(h.Player, "Health"));
                else
                    Assert.Equal(2000, Harness.Get(h.Player, "Bounty"));
            }
        }
    }
}
