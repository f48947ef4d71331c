#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// Holds the information for a level.
    /// </summary>
    class Level
    {
        private int totalSurvivors;
        private int totalZombies;
        private int zombiesForNextLevel;

        private Model model;
        private List<BoundingSphere> boundSpheres;
        private List<BoundingSphere> intersectSpheres;
        private List<BoundingBox> boundingBoxes;

        /// <summary>
        /// Initializes a level.
        /// </summary>
        public Level()
        {
            this.boundSpheres = new List<BoundingSphere>();
            this.intersectSpheres = new List<BoundingSphere>();
            this.boundingBoxes = new List<BoundingBox>();
        }

        /// <summary>
        /// Initializes a level with specified parameters.
        /// </summary>
        /// <param name="totSurvivors">Total number of survivors in this level.</param>
        /// <param name="totZombies">Total number of zombies in this level.</param>
        /// <param name="zombies4NextLvl">Number of zombies must to kill before advancing to next level.</param>
        public Level(int totSurvivors, int totZombies, int zombies4NextLvl)
        {
            this.totalSurvivors = totSurvivors;
            this.totalZombies = totZombies;
            this.zombiesForNextLevel = zombies4NextLvl;
            this.boundSpheres = new List<BoundingSphere>();
            this.intersectSpheres = new List<BoundingSphere>();
            this.boundingBoxes = new List<BoundingBox>();
        }

        /// <summary>
        /// Initializes a level with a specified model.
        /// </summary>
        /// <param name="totSurvivors">Total number of survivors in this level.</param>
        /// <param name="totZombies">Total number of zombies in this level.</param>
        /// <param name="zombies4NextLvl">Number of zombies must to kill before advancing to next level.</param>
        /// <param name="mod">The model for the level.</param>
        public Level(int totSurvivors, int totZombies, int zombies4NextLvl, Model mod)
        {
            this.totalSurvivors = totSurvivors;
            this.totalZombies = totZombies;
            this.zombiesForNextLevel = zombies4NextLvl;
            this.model = mod;
            this.boundSpheres = new List<BoundingSphere>();
            this.intersectSpheres = new List<BoundingSphere>();
            this.boundingBoxes = new List<BoundingBox>();
        }

        /// <summary>
        /// Gets and sets the totla number of survivors for the level.
        /// </summary>
        public int TotalSurvivors
        {
            get { return this.totalSurvivors; }
            set { this.totalSurvivors = value; }
        }

        /// <summary>
        /// Gets and sets the totla number of zombies for the level.
        /// </summary>
        public int TotalZombies
        {
            get { return this.totalZombies; }
            set { this.totalZombies = value; }
        }

        /// <summary>
        /// Gets and sets the totla number of zombies to kill
        /// to advance to the next level.
        /// </summary>
        public int ZombiesForNextLevel
        {
            get { return this.zombiesForNextLevel; }
            set { this.zombiesForNextLevel = value; }
        }

        /// <summary>
        /// Gets and sets the model for this level.
        /// </summary>
        public Model LevelModel
        {
            get { return this.model; }
            set { this.model = value; }
        }

        public List<BoundingSphere> BoundSpheres
        {
            get { return this.boundSpheres; }
            set { this.boundSpheres = value; }
        }

        public List<BoundingSphere> IntersectSpheres
        {
            get { return this.intersectSpheres; }
            set { this.intersectSpheres = value; }
        }

        public List<BoundingBox> BoundingBoxes
        {
            get { return this.boundingBoxes; }
            set { this.boundingBoxes = value; }
        }

        /// <summary>
        /// Rebuilds the collision spheres from the model's meshes and then the boxes from them, so
        /// LevelModel must be set before calling this.
        /// </summary>
        public void SetSceneSpheres()
        {
            this.boundSpheres.Clear();
            this.intersectSpheres.Clear();

            foreach (ModelMesh mesh in this.model.Meshes)
            {
                // Meshes with a bounding radius of 20 or more are left out of collision entirely.
                if (mesh.BoundingSphere.Radius < 20)
                {
                    // Blocking spheres are moved 3 units down and shrunk to 60 percent of the
                    // radius; a radius 10 mesh at height 5 gives a radius 6 sphere centred at
                    // height 2.
                    BoundingSphere bsphere = new BoundingSphere(mesh.BoundingSphere.Center + new Vector3(0f, -3f, 0f), 0.6f * mesh.BoundingSphere.Radius);
                    this.boundSpheres.Add(bsphere);
                    // Intersect spheres keep the mesh centre and use half the radius, so they are
                    // always smaller than the blocking sphere of the same mesh.
                    bsphere = new BoundingSphere(mesh.BoundingSphere.Center + new Vector3(0f, 0f, 0f), 0.5f * mesh.BoundingSphere.Radius);
                    this.intersectSpheres.Add(bsphere);
                }
            }
            this.SetSceneBoundingBoxes();

        }

        /// <summary>
        /// Builds one axis-aligned box per blocking sphere, each with an edge twice the radius,
        /// keeping the box list index-aligned with BoundSpheres.
        /// </summary>
        private void SetSceneBoundingBoxes()
        {
            this.boundingBoxes.Clear();
            BoundingBox boundbox = new BoundingBox();
            foreach (BoundingSphere bndsphere in this.boundSpheres)
            {
                // create a bounding box around the bounding sphere
                boundbox = BoundingBox.CreateFromSphere(bndsphere);

                // cache the bounding box in the boundingBoxes list
                this.boundingBoxes.Add(boundbox);
            }
        }
            
    }
}
