/*
 * Holds the shared state of a placed 3D object: its transform, a collision sphere, life and
 * activity flags, and an optional skinned-animation player. The parameterless constructor only
 * sets the flags. The model constructor also requires the model's Tag to carry SkinningData, and
 * starts that data's "Default Take" clip on a new AnimationPlayer. Everything else goes through
 * plain properties with no validation, so callers keep values such as the position and the
 * bounding sphere in step themselves.
 */
#region Using Statements
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Graphics;
    using System.IO.IsolatedStorage;
    using Microsoft.Xna.Framework.Audio;
    using SkinnedModel;
#endregion
     
namespace ZombieHunter
{
    class Sprite3D
    {


        #region Declarations


        protected bool isAlive;
        protected Model model;
        private Vector3 position;
        private Vector3 prevPosition;
        private Vector3 rotation;
        protected BoundingSphere boundSphere;
        private AnimationPlayer animationPlayer;

        protected bool animate;
        protected bool isActive;

        private bool newAnimation;

        #endregion

        #region Constructors

        public Sprite3D()

        {
            // A new sprite starts dead and inactive with animation enabled, and stays that way
            // until callers set the flags.
            isAlive = false;

            animate = true;


            isActive = false;
        }

        public Sprite3D(Model newModel)
        {
            model = newModel;

            isAlive = false;

            animate = true;

            // A null model is accepted and leaves animationPlayer null, as the parameterless
            // constructor also does, so readers of AnimationPlayer can receive null.
            if (model != null)
            {
                SkinningData skinningData = model.Tag as SkinningData;

                // A model whose Tag is not SkinningData makes the constructor throw, so only
                // skinned models can be passed to it.
                if (skinningData == null)
                {
                    throw new InvalidOperationException
                        ("This model does not contain a SkinningData tag.");
                }


                // Create an animation player, and start decoding an animation clip.
                animationPlayer = new AnimationPlayer(skinningData);

                // The model must contain a clip named "Default Take", and that clip starts playing
                // straight away.
                AnimationClip clip = skinningData.AnimationClips["Default Take"];

                animationPlayer.StartClip(clip);
            }
        }


        #endregion


        #region Properties
        /// <summary>
        /// Gets or sets the 3D model
        /// </summary>
        public Model Model
        {
            set
            {
                // Setting Model after construction neither creates nor resets the animation
                // player.
                model = value;

                
            }

            get
            {
                return model;

            }
           
        }


        public Vector3 Position
        {
            get
            {
                return position;
            }

            set
            {
                position = value;
            }
        }

        /// <summary>
        /// Kept apart from Position. Nothing here copies Position into it when Position changes.
        /// </summary>
        public Vector3 PrevPosition
        {
            get
            {
                return prevPosition;
            }


            set
            {
                prevPosition = value;
            }
        }

        public Vector3 Rotation
        {
            get
            {
                return rotation;
            }

            set
            {
                rotation = value;
            }
        }

        public bool IsAlive
        {
            get
            {
                return isAlive;
            }

            set
            {
                isAlive = value;
            }
        }


        #region Bounding Sphere

        /// <summary>
        /// Gets or sets the base bounding sphere
        /// </summary>
        public BoundingSphere BoundSphere
        {
            get
            {
                return boundSphere;
            }

            set
            {
                boundSphere = value;
 
                

            }
        }

        /// <summary>
        /// Gets or sets the center of the BoundingSphere
        /// </summary>
        public Vector3 BoundSphereCenter
        {
            get
            {
                return boundSphere.Center;
            }

            set
            {
                // BoundingSphere is a struct, so this setter changes the field in place. A caller
                // that changes a copy obtained from BoundSphere does not affect the stored sphere,
                // and moving Position does not move the sphere either.
                boundSphere.Center = value;
                
            }
        }

        /// <summary>
        /// Gets or sets the radius of the bounding sphere
        /// </summary>
        public float BoundSphereRadius
        {
            get
            {
                return boundSphere.Radius;
            }

            set
            {
                boundSphere.Radius = value;
            }
        }

        #endregion 

        
        public AnimationPlayer AnimationPlayer
        {
            get
            {
                return animationPlayer;
            }

            set
            {
                animationPlayer = value;
            }
        }

        public bool Animate
        {
            get
            {
                return animate;
            }

            set
            {
                animate = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                isActive = value;
            }
        }

        public bool NewAnimation
        {
            get
            {
                return newAnimation;
            }

            set
            {
                newAnimation = value;
            }
        }

        #endregion
    }
}
