/*
 * Tests a circle against an axis-aligned rectangle by clamping the center onto the rectangle to
 * get its nearest point, then comparing squared distance with squared radius.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    public struct Circle
    {
        public Vector2 Center;
        public float Radius;
        
        public Circle(Vector2 position, float radius)
        {
            Center = position;
            Radius = radius;
        }


        public bool Intersects(Rectangle rectangle)
        {
            Vector2 vector = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right), MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));
            Vector2 difference = Center - vector;
            float dist = difference.LengthSquared();
            // The test is strict, so touching at exactly Radius misses; a center inside the
            // rectangle gives distance 0, which hits for any nonzero radius.
            return dist >= 0 && dist < Radius * Radius;
        }
    }
}
