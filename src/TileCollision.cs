using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace BorderWars
{
    /// <summary>
    /// Passable is zero, so a default TileCollision value is passable.
    /// </summary>
    public enum TileCollision
    {
        /// <summary>
        /// A passable tile is one which does not hinder player motion at all.
        /// </summary>
        Passable = 0,

        /// <summary>
        /// An impassable tile is one which does not allow the player to move through
        /// it at all. It is completely solid.
        /// </summary>
        Impassable = 1,

        /// <summary>
        /// Explicit values keep stored tile data stable; reordering or renumbering members would
        /// change how saved numbers map to collision kinds.
        /// </summary>
        Breakable = 2,
    }
}
