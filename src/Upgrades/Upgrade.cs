/*
 * Describes a purchasable upgrade: price, name, description, icon, optional ship-builder pattern,
 * the Type of the follow-up upgrade and a one-time flag. The text is pre-rendered into
 * TextureStrings at construction. Subclasses apply their effect in DoUpgrade and report success.
 * Equality and hashing go by runtime type alone, so any two instances of one upgrade class count
 * as the same item in lists, sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
	public class Upgrade
	{
		protected int price;
		protected string name;
		protected string description;
		protected TextureString displayName;
		protected TextureString displayDescription;
		protected TextureString displayPrice;
		protected Texture2D icon;
		/// <summary>
		/// Type of the upgrade offered after this one, or null when there is none, as in
		/// FireRate2Upgrade.
		/// </summary>
		protected Type nextLevel;
		protected bool oneTimeOnly;
		/// <summary>
		/// Stays null unless a subclass constructor loads a ship-builder texture.
		/// </summary>
		protected Texture2D pattern;

		public int Price
		{
			get { return price; }
		}
		public string Name
		{
			get { return name; }
		}
		public string Description
		{
			get { return description; }
		}
		public TextureString DisplayName
		{
			get
			{
				return displayName;
			}
		}
		public TextureString DisplayDescription
		{
			get
			{
				return displayDescription;
			}
		}
		public TextureString DisplayPrice
		{
			get
			{
				return displayPrice;
			}
		}
		public Texture2D Icon
		{
			get { return icon; }
		}
		public Type NextLevel
		{
			get { return nextLevel; }
		}
		public bool OneTimeOnly
		{
			get { return oneTimeOnly; }
		}
		public Texture2D Pattern
		{
			get { return pattern; }
		}

		public Upgrade(int price, string name, string description, string icon, Type nextLevel, bool oneTimeOnly)
		{
			this.price = price;
			this.name = name;
			this.description = description;
			this.nextLevel = nextLevel;
			this.oneTimeOnly = oneTimeOnly;
			// Runs after every field is set, because LoadContent reads Name, Description and
			// Price.
			LoadContent(icon);
		}

		public void LoadContent(string iconStr)
		{
			displayName = GraphicsHelper.GetTextureString(Name);
			displayDescription = GraphicsHelper.GetTextureString(Description);
			// For example, a price of 3000 renders as "3000 Points".
			displayPrice = GraphicsHelper.GetTextureString(Price.ToString() + " Points");
			icon = GameState.Content.Load<Texture2D>(iconStr);
		}

		public virtual bool DoUpgrade()
		{
			// The base upgrade applies nothing and reports false.
			return false;
		}

		public override bool Equals(object obj)
		{
			// Compares runtime types only, so fields such as price play no part in equality.
			return obj.GetType() == this.GetType();
		}

		public override int GetHashCode()
		{
			// Hashes the runtime type, matching Equals so equal upgrades share a hash.
			return this.GetType().GetHashCode();
		}

		public static List<Type> GetUpgradeTypes()
		{
			var types = new List<Type>();

			var assembly = typeof(Upgrade).Assembly;
			Type baseType = typeof(Upgrade);
			foreach (Type type in assembly.GetTypes())
				if (!type.IsAbstract && !type.IsInterface && baseType.IsAssignableFrom(type))
					types.Add(type);

			return types;
		}
	}
}
