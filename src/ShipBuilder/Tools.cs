/*
 * Defines six enum members numbered by declaration order, from Pencil at zero through Pattern at
 * five.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BorderWars.ShipBuilder
{
    public enum Tools { Pencil, Hitbox, Line, Curve, Rectangle, Pattern };
}
