#region File Description
//-----------------------------------------------------------------------------
// Level.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;
using XELibrary;
#endregion

namespace ZombieHunter
{
	///<summary>
	///Handles the logic revolving around the level.
	///</summary>
	class Level
	{
		#region Fields
		private int totalSurvivors;
		private int totalZombies;
		private int zombiesForNextLevel;

		Model model;

		/// <summary>
		/// Reduced spheres used for collision, rebuilt by SetSceneSpheres.
		/// </summary>
		private List<BoundingSphere> boundSpheres;	// bounding sphere list of collideable related scene objects		
		private List<BoundingSphere> intersectSpheres; // list of points in which the aliens will interact with the level (head, paws, etc)

		private List<BoundingBox> boundingBoxes;		// BoundingBox of the scene used for the octree
		#endregion

		#region Constructors
		/// <summary>
		/// Leaves the model null, so LevelModel must be set before SetSceneSpheres.
		/// </summary>
		public Level()
		{
			boundSpheres = new List<BoundingSphere>();
			intersectSpheres = new List<BoundingSphere>();
			boundingBoxes = new List<BoundingBox>();
		}

		///<summary>
		///Primary constructor
		///</summary>
		public Level(int totSurvivors, int totZombies, int zombies4NextLvl)
		{
			totalSurvivors = totSurvivors;
			totalZombies = totZombies;
			zombiesForNextLevel = zombies4NextLvl;
			
			boundSpheres = new List<BoundingSphere>();
			intersectSpheres = new List<BoundingSphere>();
			boundingBoxes = new List<BoundingBox>();
		}

		///<summary>
		///Alternate constructor, passes in the model.
		///</summary>
		///
		public Level(int totSurvivors, int totZombies, int zombies4NextLvl, Model mod)
		{
			totalSurvivors = totSurvivors;
			totalZombies = totZombies;
			zombiesForNextLevel = zombies4NextLvl;

			model = mod;

			boundSpheres = new List<BoundingSphere>();			
			intersectSpheres = new List<BoundingSphere>();
			boundingBoxes = new List<BoundingBox>();			
		}
		#endregion

		#region Accessors

		/// <summary>
		/// Gets or sets the TotalSurvivors.
		/// </summary>
		public int TotalSurvivors
		{
			get { return totalSurvivors; }
			set { totalSurvivors = value; }
		}

		/// <summary>
		/// Gets or sets the TotalZombie.
		/// </summary>
		public int TotalZombies
		{
			get { return totalZombies; }
			set { totalZombies = value; }
		}

		/// <summary>
		/// Gets or sets the ZombiesForNextLevel.
		/// </summary>		
		public int ZombiesForNextLevel
		{
			get { return zombiesForNextLevel; }
			set { zombiesForNextLevel = value; }
		}

		/// <summary>
		/// Gets or sets the LevelModel.
		/// </summary>		
		public Model LevelModel
		{
			get { return model; }
			set { model = value; }
		}


		/// <summary>
		/// Gets or sets the BoundSpheres.
		/// </summary>		
		public List<BoundingSphere> BoundSpheres
		{
			get { return boundSpheres; }
			set { boundSpheres = value; }
		}
	
		/// <summary>
		/// Gets or sets the IntersectSpheres.
		/// </summary>		
		public List<BoundingSphere> IntersectSpheres
		{
			get { return intersectSpheres; }
			set { intersectSpheres = value; }
		}

		/// <summary>
		/// Gets or sets the BoundingBoxes.
		/// </summary>		
		public List<BoundingBox> BoundingBoxes
		{
			get { return boundingBoxes; }
			set { boundingBoxes = value; }
		}
		
		#endregion

		#region Methods
		///<summary>
		///Creates the bounding spheres
		///</summary>
		public void SetSceneSpheres()
		{
			// Both lists are cleared first so repeated calls do not stack duplicate spheres.
			boundSpheres.Clear();	// list of bounding spheres
			intersectSpheres.Clear();	// list of interesect spheres

			//Only meshes smaller than our radius tolerance get spheres
			foreach (ModelMesh mesh in model.Meshes)
			{
				// Meshes with a radius of 20 or more get no spheres, so large geometry never
				// collides through these lists.
				if (mesh.BoundingSphere.Radius < 20)
				{

					// The collision sphere is lowered by 3 units and shrunk to 60%, so a mesh of
					// radius 10 gives radius 6.
					BoundingSphere boundSphere = new BoundingSphere(mesh.BoundingSphere.Center + new Vector3(0, -3.0f, 0), .60f * mesh.BoundingSphere.Radius);
					boundSpheres.Add(boundSphere);

					// The intersect sphere keeps the mesh center at 50% of the radius.
					boundSphere = new BoundingSphere(mesh.BoundingSphere.Center + new Vector3(0, 0, 0), .50f * mesh.BoundingSphere.Radius);
					intersectSpheres.Add(boundSphere);
				}
			}

			// Boxes are derived from boundSpheres, so they must be rebuilt after the spheres.
			SetSceneBoundingBoxes();
		}

		private void SetSceneBoundingBoxes()
		{
			boundingBoxes.Clear();

			BoundingBox boundingBox;
			boundingBox = new BoundingBox();

			foreach (BoundingSphere bs in boundSpheres)
			{
				// One axis-aligned box per collision sphere, keeping the same order as
				// boundSpheres.
				boundingBox = BoundingBox.CreateFromSphere(bs);

				boundingBoxes.Add(boundingBox);
			}

		}
		#endregion
	}
}
