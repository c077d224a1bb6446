/*
 * Holds one ship-builder tool entry: a display name, its image and its index, all set once by the
 * constructor and exposed as public fields.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace BorderWars.ShipBuilder
{
    class ToolMenuOption
    {

        public ToolMenuOption(string name, Texture2D image, int index)
        {
            Name = name;
            Image = image;
            Index = index;
        }

        public string Name;
        public Texture2D Image;
        public int Index;
    }
}
