/*
 * Base menu entry that keeps a plain name and a TextureString rendered from it at construction.
 * Subclasses override DoAction to change game state; the base version does nothing and returns
 * false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Menus
{
	class MenuOption
	{
		protected string name;
		protected TextureString displayName;

		public string Name
		{
			get { return name; }
		}
		public TextureString DisplayName
		{
			get { return displayName; }
		}

		public MenuOption(string name)
		{
			this.name = name;
			LoadContent();
		}

		public void LoadContent()
		{
			// Reads Name, so it relies on the constructor having set name first.
			displayName = GraphicsHelper.GetTextureString(Name);
		}

		public virtual bool DoAction() { return false; }
	}
}
