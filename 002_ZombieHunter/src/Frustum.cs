using Microsoft.Xna.Framework;

namespace ZombieHunter
{
    /// <summary>
    /// The camera's view volume, rebuilt from view * projection each frame, for spawn checks and
    /// draw culling.
    /// </summary>
    class Frustum
    {
        public enum CullResult
        {
            TotallyOutside,
            TotallyInside,
            PartiallyInside
        }

        BoundingFrustum frustum = new BoundingFrustum(Matrix.Identity);

        public void Update(ref Matrix viewProj)
        {
            frustum.Matrix = viewProj;
        }

        public CullResult CullTest(BoundingSphere sphere)
        {
            switch (frustum.Contains(sphere))
            {
                case ContainmentType.Disjoint:
                    return CullResult.TotallyOutside;
                case ContainmentType.Contains:
                    return CullResult.TotallyInside;
                default:
                    return CullResult.PartiallyInside;
            }
        }
    }
}
