/*
 * Checks the lower-level rules of a program by building its objects directly, or by taking them
 * from a started Harness, and then inspecting their members. New creates a ZombieHunter type by
 * name from the assembly of the Harness's top state, so it can use non-public constructors. Call
 * invokes an instance method picked only by name and argument count. The tests cover the state
 * stack and draw order, edge-triggered input, camera turning, level collision spheres, player
 * counters, the high-score table, creature health, frustum culling and the skinned-animation
 * player. Most run on 002; the theories run on both programs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
using Xunit;
using XELibrary;
using static StartupHook;

namespace ZombieHunter.Tests
{
    /// <summary>
    /// The rules the jobs rest on: state stack, input edges, camera, level spheres, player
    /// counters, high scores, creatures, frustum, animation, and the play rules.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// h.Top must already exist, because the type is looked up in its assembly. The arguments
        /// must fit a constructor, or CreateInstance throws.
        /// </summary>
        static object New(Harness h, string type, params object[] args)
        {
            return Activator.CreateInstance(h.Top.GetType().Assembly.GetType("ZombieHunter." + type),
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args, null);
        }

        /// <summary>
        /// Overloads with the same number of parameters are not told apart: the first one
        /// GetMethods returns is invoked. Exceptions from the method come back wrapped in
        /// TargetInvocationException.
        /// </summary>
        static object Call(object target, string method, params object[] args)
        {
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                if (m.Name == method && m.GetParameters().Length == args.Length)
                    return m.Invoke(target, args);
            // Reached when no instance method has that name and argument count.
            throw new MissingMethodException(target.GetType().Name, method);
        }

        [Fact]
        public void StateStackOrdersShowsAndEmpties()
        {
            using (Harness h = new Harness("002"))
            {
                // After StartMenu the title intro is still on the stack under the menu, neither
                // enabled nor visible, and still a game component.
                h.StartMenu();
                GameState title = (GameState)h.Service("ITitleIntroState");
                GameState menu = (GameState)h.Service("IStartMenuState");
                GameState controls = (GameState)h.Service("IControlScreenState");
                Assert.True(h.Manager.ContainsState(title), "title below the menu");
                Assert.False(title.Enabled || title.Visible);
                Assert.Contains(title, h.Game.Components);

                // Pushing stores the controlling pad and draws the new state above those below it,
                // in stack order. The menu stays visible but is disabled, so only the top state
                // takes input.
                h.Manager.PushState(controls, PlayerIndex.Two);
                Assert.Same(controls, h.Manager.State);
                Assert.Equal(PlayerIndex.Two, controls.PlayerIndexInControl);
                Assert.True(controls.DrawOrder > menu.DrawOrder && menu.DrawOrder > title.DrawOrder);
                Assert.True(menu.Visible);
                Assert.False(menu.Enabled);

                // Popping re-enables the menu and removes the popped state from Game.Components.
                h.Manager.PopState();
                Assert.Same(menu, h.Manager.State);
                Assert.True(menu.Enabled);
                Assert.DoesNotContain(controls, h.Game.Components);

                // ChangeState empties the whole stack and removes the cleared states from the
                // components. Passing null leaves no controlling pad.
                h.Manager.ChangeState(controls, null);
                Assert.False(h.Manager.ContainsState(title) || h.Manager.ContainsState(menu));
                Assert.DoesNotContain(title, h.Game.Components);
                Assert.Null(controls.PlayerIndexInControl);
            }
        }

        [Fact]
        public void WasPressedFiresOnceOnTheRightPad()
        {
            using (Harness h = new Harness("002"))
            {
                InputHandler input = (InputHandler)h.Get("input");
                PlayerIndex who;
                int presses = 0;
                // X is held for six frames, but WasPressed reports only the first frame of the
                // hold. A null index matches any pad and returns the one pressed, here One; asking
                // for Two never matches.
                StartupHook.Button(ButtonX, true);
                for (int i = 0; i < 6; i++)
                {
                    h.Frames(1);
                    if (input.WasPressed(null, Buttons.X, Keys.None, out who))
                    {
                        presses++;
                        Assert.Equal(PlayerIndex.One, who);
                    }
                    Assert.False(input.WasPressed(PlayerIndex.Two, Buttons.X, Keys.None, out who));
                }
                StartupHook.Button(ButtonX, false);
                h.Frames(2);
                Assert.Equal(1, presses);
                // With a specific index, the out parameter receives that index even when nothing
                // was pressed.
                Assert.False(input.WasPressed(PlayerIndex.Three, Buttons.X, Keys.None, out who));
                Assert.Equal(PlayerIndex.Three, who);
            }
        }

        [Fact]
        public void CameraTurnsWithTheRightStickAndInvertY()
        {
            using (Harness h = new Harness("002"))
            {
                Camera camera = (Camera)h.Get("Camera");
                // A fixed spin rate makes the turn repeatable. The two frames before yaw and pitch
                // are read put the baseline after the camera's own updates have run.
                camera.SpinRate = 2f;
                h.Frames(2);
                float yaw = camera.cameraYaw, pitch = camera.cameraPitch;
                // Two frames at full right on X and −1 on Y lower yaw and raise pitch. Forward is
                // found by transforming Vector3.Forward through the inverse view and subtracting
                // the camera position; its upward Y confirms the view looks up.
                h.Axis(AxisRightX, 1);
                h.Axis(AxisRightY, -1);
                h.Frames(2);
                h.Axis(AxisRightX, 0);
                h.Axis(AxisRightY, 0);
                h.Frames(1);
                // right turns right (yaw falls), up looks up
                Assert.True(camera.cameraYaw < yaw);
                Assert.True(camera.cameraPitch > pitch);
                Vector3 forward = Vector3.Transform(Vector3.Forward, Matrix.Invert(camera.View)) - camera.Position;
                Assert.True(forward.Y > 0);

                // With InvertY at −1, the same stick input now lowers pitch.
                camera.InvertY = -1;
                pitch = camera.cameraPitch;
                h.Flick(AxisRightY, -1);
                Assert.True(camera.cameraPitch < pitch);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void LevelSpheresShrinkAndLowerSmallMeshesOnly(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.Frames(1);
                Model model = h.Game.Content.Load<Model>(@"Models\BloodStain");
                BoundingSphere mesh = model.Meshes[0].BoundingSphere;
                // Two calls to SetSceneSpheres still leave a single sphere and box, so each call
                // rebuilds the lists instead of adding to them.
                object level = New(h, "Level", 4, 20, 15, model);
                Call(level, "SetSceneSpheres");
                Call(level, "SetSceneSpheres");
                List<BoundingSphere> bound = (List<BoundingSphere>)Harness.Get(level, "BoundSpheres");
                List<BoundingSphere> intersect = (List<BoundingSphere>)Harness.Get(level, "IntersectSpheres");
                List<BoundingBox> boxes = (List<BoundingBox>)Harness.Get(level, "BoundingBoxes");
                Assert.Single(bound);
                // The bound sphere is the mesh sphere moved down 3 with 0.6 of its radius. The
                // intersect sphere keeps 0.5 of the radius, and each box is the one enclosing its
                // bound sphere.
                Assert.Equal(mesh.Center + new Vector3(0, -3, 0), bound[0].Center);
                Assert.Equal(0.6f * mesh.Radius, bound[0].Radius, 4);
                Assert.Equal(0.5f * mesh.Radius, intersect[0].Radius, 4);
                Assert.Equal(BoundingBox.CreateFromSphere(bound[0]), Assert.Single(boxes));

                // With a mesh radius of 20, the mesh gets no sphere or box, and the same list
                // objects read earlier are now empty, so they are cleared rather than replaced.
                // The sphere is put back because Content.Load hands the same Model instance to
                // later loads.
                model.Meshes[0].BoundingSphere = new BoundingSphere(mesh.Center, 20);
                Call(level, "SetSceneSpheres");
                Assert.Empty(bound);
                Assert.Empty(boxes);
                model.Meshes[0].BoundingSphere = mesh;

                // The parameterless constructor plus LevelModel is enough for SetSceneSpheres to
                // produce a box.
                object empty = New(h, "Level");
                Harness.Set(empty, "LevelModel", model);
                Call(empty, "SetSceneSpheres");
                Assert.Single((List<BoundingBox>)Harness.Get(empty, "BoundingBoxes"));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void PlayerCountersAndLoadout(string program)
        {
            using (Harness h = new Harness(program))
            {
                object player = New(h, "Player");
                // DecShotCounter returns the value before decrementing and keeps going below zero:
                // 1 returns 1, then 0 returns 0 and leaves −1. BulletsInClip instead stops at
                // zero.
                Harness.Set(player, "ShotCounter", 1);
                Assert.Equal(1, Call(player, "DecShotCounter"));
                Assert.Equal(0, Call(player, "DecShotCounter"));
                Assert.Equal(-1, Harness.Get(player, "ShotCounter"));

                Harness.Set(player, "BulletsInClip", 1);
                Call(player, "DecBulletsInClip");
                Call(player, "DecBulletsInClip");
                Assert.Equal(0, Harness.Get(player, "BulletsInClip"));

                // CurrentWeapon follows WeaponIndex: index 2 gives 3 in 001 and 4 in 002. After
                // ChangeWeapon(2, 1), CurrentWeapon reads 1.
                Harness.Set(player, "WeaponIndex", 2);
                Assert.Equal(program == "001" ? 3 : 4, Harness.Get(player, "CurrentWeapon"));
                Call(player, "ChangeWeapon", 2, 1);
                Assert.Equal(1, Harness.Get(player, "CurrentWeapon"));
            }
        }

        [Fact]
        public void HighScoreGoesBelowTiesAndLowScoresStayOut()
        {
            using (Harness h = new Harness("002", trial: false))
            {
                h.StartMenu();
                object scores = h.Service("IHighScoresState");
                object playing = h.Service("IPlayingState");
                // A fresh Player is placed in the playing state so SaveHighScore has a bounty to
                // read, with the level set to 3 below.
                Harness.Set(playing, "player", New(h, "Player"));
                Call(scores, "InitializeDefaultHighScores");
                object table = Harness.Get(scores, "entries");
                Assert.Equal(new[] { 3, 2, 2, 2, 1 }, Harness.Get(table, "Score"));

                // The defaults are 3, 2, 2, 2, 1. A bounty of 2 ties three entries, so it goes in
                // below them and pushes out the 1. The last slot then takes level 3 and the
                // current user name, while the tied entry above keeps its own name.
                Harness.Set(Harness.Get(playing, "player"), "Bounty", 2);
                Harness.Set(playing, "Level", 3);
                Call(scores, "SaveHighScore");
                table = Harness.Get(scores, "entries");
                Assert.Equal(new[] { 3, 2, 2, 2, 2 }, Harness.Get(table, "Score"));
                Assert.Equal(3, ((int[])Harness.Get(table, "Level"))[4]);
                Assert.Equal(Environment.UserName, ((string[])Harness.Get(table, "PlayerName"))[4]);
                Assert.Equal("Orrin", ((string[])Harness.Get(table, "PlayerName"))[3]);

                // A second score of 2 no longer beats the lowest entry, which is also 2. So
                // nothing is inserted and AlwaysDisplay stays false.
                Harness.Set(Harness.Get(playing, "player"), "Bounty", 2);
                Harness.Set(scores, "AlwaysDisplay", false);
                Call(scores, "SaveHighScore");
                Assert.False((bool)Harness.Get(scores, "AlwaysDisplay"));
                Assert.Equal(new[] { 3, 2, 2, 2, 2 }, Harness.Get(Harness.Get(scores, "entries"), "Score"));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void CreatureHealthDeathAndReset(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.Frames(1);
                Model body = h.Game.Content.Load<Model>(program == "001" ? @"Models\Alien-5" : @"Models\FinalFatRottedZombie");
                Model blood = h.Game.Content.Load<Model>(@"Models\BloodSplatter1");
                // Built for level 3, the creature starts with 120 health. decHealth returns true
                // while some health remains (119 leaves 1) and false once it reaches zero.
                object creature = New(h, "Creature", body, blood, 3);
                Assert.Equal(120, Harness.Get(creature, "Health"));
                Assert.True((bool)Call(creature, "decHealth", 119));
                Assert.False((bool)Call(creature, "decHealth", 1));

                Harness.Set(creature, "IsDying", true);
                Harness.Set(creature, "Animate", false);
                Harness.Set(creature, "AttackCounter", 0);
                // Level 1 passed to Reset gives 100 health, against 120 at level 3. Reset also
                // clears both dying and alive, turns animation back on, and refills AttackCounter
                // to 60.
                Call(creature, "Reset", 1);
                Assert.Equal(100, Harness.Get(creature, "Health"));
                Assert.False((bool)Harness.Get(creature, "IsDying") || (bool)Harness.Get(creature, "IsAlive"));
                Assert.True((bool)Harness.Get(creature, "Animate"));
                Assert.Equal(60, Harness.Get(creature, "AttackCounter"));

                Harness.Set(creature, "Position", new Vector3(4, 1.1f, 2));
                // SetBoundSphere builds the sphere from Position. From (4, 1.1, 2), it encloses a
                // 0.35-radius sphere 2.1 higher and a point 0.1 higher.
                Call(creature, "SetBoundSphere");
                BoundingSphere sphere = (BoundingSphere)Harness.Get(creature, "BoundSphere");
                Assert.Equal(ContainmentType.Contains, sphere.Contains(new BoundingSphere(new Vector3(4, 3.2f, 2), 0.35f)));
                Assert.Equal(ContainmentType.Contains, sphere.Contains(new Vector3(4, 1.2f, 2)));
            }
        }

        [Fact]
        public void FrustumCullsWhatTheCameraCannotSee()
        {
            using (Harness h = new Harness("002"))
            {
                object frustum = New(h, "Frustum");
                // The camera sits at the origin looking down −Z, with a 45° field, near 0.1 and
                // far 150. The four spheres are 10 ahead, centred on the far plane, behind the
                // camera and past the far plane.
                Matrix viewProj = Matrix.CreateLookAt(Vector3.Zero, Vector3.Forward, Vector3.Up) *
                    Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 16f / 9f, 0.1f, 150f);
                object[] args = { viewProj };
                // Update takes the combined view-projection matrix and has to run before CullTest.
                // The results are compared by their enum names.
                frustum.GetType().GetMethod("Update").Invoke(frustum, args);
                Assert.Equal("TotallyInside", Call(frustum, "CullTest", new BoundingSphere(new Vector3(0, 0, -10), 1)).ToString());
                Assert.Equal("PartiallyInside", Call(frustum, "CullTest", new BoundingSphere(new Vector3(0, 0, -150), 1)).ToString());
                Assert.Equal("TotallyOutside", Call(frustum, "CullTest", new BoundingSphere(new Vector3(0, 0, 10), 1)).ToString());
                Assert.Equal("TotallyOutside", Call(frustum, "CullTest", new BoundingSphere(new Vector3(0, 0, -200), 1)).ToString());
            }
        }

        [Fact]
        public void AnimationPlayerLoopsItsClipAndSkinsTheBones()
        {
            using (Harness h = new Harness("002"))
            {
                h.Frames(1);
                // The skinning data is the model's Tag, and this model's clip names include
                // Shooting, Default Take and Walk1.
                SkinningData data = (SkinningData)h.Game.Content.Load<Model>(@"Models\Alien-5").Tag;
                Assert.Contains("Shooting", data.AnimationClips.Keys);
                Assert.Contains("Default Take", data.AnimationClips.Keys);
                AnimationPlayer player = new AnimationPlayer(data);
                AnimationClip walk = data.AnimationClips["Walk1"];
                player.StartClip(walk);
                Assert.Same(walk, player.CurrentClip);
                // The last joint is checked. At time zero with a root translation of 5 on X, its
                // skin transform sits at X 5. Half a second later the pose differs, and the
                // remaining duration brings the time to the clip's length, where the pose matches
                // the start again.
                int joint = data.BindPose.Count - 1;
                Matrix root = Matrix.CreateTranslation(5, 0, 0);
                player.Update(TimeSpan.Zero, true, root);
                Matrix start = player.GetSkinTransforms()[joint];
                Assert.Equal(5f, start.Translation.X, 4);
                player.Update(TimeSpan.FromSeconds(0.5), true, root);
                Assert.NotEqual(start, player.GetSkinTransforms()[joint]);
                player.Update(walk.Duration - TimeSpan.FromSeconds(0.5), true, root);
                Assert.Equal(start, player.GetSkinTransforms()[joint]);
            }
        }
    }
}
