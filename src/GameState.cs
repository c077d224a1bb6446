/*
 * Holds the player's progress and ship stats in one struct instance behind static properties, so
 * every part of the game reads and writes one shared copy. Its public instance fields are what
 * gets saved as XML, while the static screen, viewport, content and random data, and the ignored
 * controller, carry over a load. Some setters enforce ranges or keep the special weapon selection
 * on a weapon with stock, and setting the screen also switches the music. Initialize must run
 * first, Reset starts a new game, and Load swaps in a deserialized state.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

using BorderWars.Upgrades;

namespace BorderWars
{
    [Serializable]
    public struct GameState
    {
        #region Enums


        public enum Screens
        {
            GameLoading,
            Game,
            MainMenu,
            Options,
            GameOver,
            SaveGame,
            SaveCompletion,
            LoadGame,
            LoadCompletion,
            NewGame,
            ShipBuilder,
            LevelLoading,
            LevelTitle,
            Store,
            Credits,
            GameExit
        }

        /// <summary>
        /// The values of CurrentSpecialWeapon, in the order the selection moves through them.
        /// </summary>
        public enum SpecialWeaponTypes
        {
            Missile,
            Bomb,
            Boost
        }
        #endregion


        #region Fields

        /// <summary>
        /// This is the one shared state, and the static properties below forward to its fields.
        /// Because GameState is a struct, GetInstance hands out a copy of it.
        /// </summary>
        [XmlIgnore]
        static GameState instance;

        /// <summary>
        /// Reset replaces this with a new generator each new game.
        /// </summary>
        [XmlIgnore]
        public static Random Random;

        [XmlIgnore]
        public static ContentManager Content;

        public bool arcadeAvailable;
        public bool arcade;

        //Screen Constants
        [XmlIgnore]
        static Viewport viewport;

        [XmlIgnore]
        static Rectangle titleSafeArea;

        /// <summary>
        /// This field is kept out of saves, and Load copies it from the running state instead.
        /// </summary>
        [XmlIgnore]
        public PlayerIndex activeController;

        #endregion


        #region Properties

        [XmlIgnore]
        public static bool ArcadeAvailable
        {
            get { return instance.arcadeAvailable; }
            set { instance.arcadeAvailable = value; }
        }

        [XmlIgnore]
        public static bool Arcade
        {
            get { return instance.arcade; }
            set { instance.arcade = value; }
        }

        
        [XmlIgnore]
        public static Viewport Viewport
        {
            set { viewport = value; }
            get { return viewport; }
        }

        [XmlIgnore]
        public static Rectangle TitleSafeArea
        {
            set { titleSafeArea = value; }
            get { return titleSafeArea; }
        }

        [XmlIgnore]
        public static PlayerIndex ActiveController
        {
            get { return instance.activeController; }
            set { instance.activeController = value; }
        }

        [XmlIgnore]
        public static Screens CurrentScreen
        {
            get 
            { 
                return currentScreen;
            }
            set 
            { 
                currentScreen = value;
                // Every assignment resets InputHelper and turns repeat on, even one that sets the
                // same screen again.
                InputHelper.Reset();
                MediaPlayer.IsRepeating = true;
                // Entering Game always restarts the music with the current level's song, so
                // CurrentLevel must be set before switching to Game.
                if (currentScreen == Screens.Game)
                {
                    MediaPlayer.IsRepeating = true;
                    MediaPlayer.Stop();
                    MediaPlayer.Play(SoundHelper.LevelBackgrounds[instance.currentLevel.getSongNumber()]);
                }
                else if (currentScreen == Screens.MainMenu)
                {
                    // The menu song restarts only when a different song is active. With no active
                    // song nothing starts here, while GameLoading below always restarts it.
                    if (MediaPlayer.Queue.ActiveSong != null && MediaPlayer.Queue.ActiveSong.Equals(SoundHelper.MenuBackground)==false)
                    {
                        MediaPlayer.IsRepeating = true;
                        MediaPlayer.Stop();
                        MediaPlayer.Play(SoundHelper.MenuBackground);
                    }
                }
                else if (currentScreen == Screens.GameLoading)
                {
                    MediaPlayer.Stop();
                    MediaPlayer.Play(SoundHelper.MenuBackground);
                }
                else if (currentScreen == Screens.ShipBuilder || currentScreen == Screens.Store || currentScreen == Screens.Credits)
                {
                    // The ship builder, store and credits share one song, which restarts only when
                    // a different song is active. Every other screen leaves the music as it is.
                    if (MediaPlayer.Queue.ActiveSong != null && MediaPlayer.Queue.ActiveSong.Equals(SoundHelper.StoreBackground) == false)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(SoundHelper.StoreBackground);
                    }
                   
                }
            }
        }

        

        
        [XmlIgnore]
        public static int CurrentLevelIndex
        {
            get
            {
                return instance.currentLevelIndex;
            }
            set
            {
                instance.currentLevelIndex = value;
            }
        }

        

        
        [XmlIgnore]
        public static Level CurrentLevel
        {
            get
            {
                return instance.currentLevel;
            }
            set
            {
                instance.currentLevel = value;
            }
        }

        /// <summary>
        /// currentLevelIndex is saved and currentLevel is not, so a loaded game carries only the
        /// index.
        /// </summary>
        public int currentLevelIndex;

        [XmlIgnore]
        static Screens currentScreen;

        [XmlIgnore]
        Level currentLevel;

        [XmlIgnore]
        public static List<Upgrade> UpgradesPurchased
        {
            get
            {
                return instance.upgradesPurchased;
            }
            set
            {
                instance.upgradesPurchased = value;
            }
        }
        /// <summary>
        /// Any copy of the struct shares this list reference, unlike the value fields.
        /// </summary>
        public List<Upgrade> upgradesPurchased;

        [XmlIgnore]
        public static int Points
        {
            get
            {
                return instance.points;
            }
            set
            {
                // Points stay within 0 to 99999: 100500 becomes 99999 and -5 becomes 0.
                instance.points = (int)MathHelper.Clamp(value, 0, 99999);
            }
        }

        public int points;

        [XmlIgnore]
        public static int PlayerHP
        {
            get
            {
                return instance.playerHP;
            }
            set
            {
                instance.playerHP = value;
                // The clamp reads maxHP, so MaxHP must be set first. After Initialize maxHP is 0,
                // so PlayerHP = 100 would store 0; Reset therefore sets MaxHP before PlayerHP.
                instance.playerHP = (int)MathHelper.Clamp(instance.playerHP, 0, instance.maxHP);
            }
        }

        [XmlIgnore]
        public static Rectangle PlayerLocalBounds
        {
            get
            {
                return instance.playerLocalBounds;
            }
            set
            {
                instance.playerLocalBounds = value;
            }
        }

        [XmlIgnore]
        public static Texture2D PlayerImage
        {
            get
            {
                // Falls back to the default ship while no image is set, as after Initialize.
                if (instance.playerImage != null)
                {
                    return instance.playerImage;
                }
                else
                {
                    return GraphicsHelper.DefaultShip;
                }
            }
            set
            {
                instance.playerImage = value;
            }
        }

        public int playerHP;
        public Rectangle playerLocalBounds;
        [XmlIgnore]
        public Texture2D playerImage;

        [XmlIgnore]
        public static int MaxHP
        {
            get
            {
                return instance.maxHP;
            }
            set
            {
                instance.maxHP = value;
            }
        }

        [XmlIgnore]
        public static int Lives
        {
            get
            {
                return instance.lives;
            }
            set
            {
                instance.lives = value;
            }

        }

        [XmlIgnore]
        public static int AttackDefense
        {
            get
            {
                return instance.attackDefense;
            }
            set
            {
                instance.attackDefense = value;
            }
        }

        [XmlIgnore]
        public static int CollisionDefense
        {
            get
            {
                return instance.collisionDefense;
            }
            set
            {
                instance.collisionDefense = value;
            }
        }

        [XmlIgnore]
        public static int Shields
        {
            get
            {
                return instance.shields;
            }
            set
            {
                instance.shields = value;
                // Shields stay within 0 to 150.
                instance.shields = (int)MathHelper.Clamp(instance.shields, 0, 150);
            }
        }

        [XmlIgnore]
        public static int AttackPower
        {
            get
            {
                return instance.attackPower;
            }
            set
            {
                instance.attackPower = value;
            }
        }

        [XmlIgnore]
        public static int NumberOfGuns
        {
            get
            {
                return instance.numberOfGuns;
            }
            set
            {
                instance.numberOfGuns = value;
            }
        }

        [XmlIgnore]
        public static bool HasBeamWeapons
        {
            get
            {
                return instance.hasBeamWeapons;
            }
            set
            {
                instance.hasBeamWeapons = value;
            }
        }

        [XmlIgnore]
        public static float MaxSpeed
        {
            get
            {
                return instance.maxSpeed;
            }
            set
            {
                instance.maxSpeed = value;
            }
        }

        [XmlIgnore]
        public static float MinSpeed
        {
            get
            {
                return instance.minSpeed;
            }
            set
            {
                instance.minSpeed = value;
            }
        }

        [XmlIgnore]
        public static float FiringDelay
        {
            get
            {
                return instance.firingDelay;
            }
            set
            {
                instance.firingDelay = value;
            }
        }

        [XmlIgnore]
        public static float BeamFiringDelay
        {
            get
            {
                return instance.beamFiringDelay;
            }
            set
            {
                instance.beamFiringDelay = value;
            }
        }

        [XmlIgnore]
        public static int Bombs
        {
            get
            {
                return instance.bombs;
            }
            set
            {
                instance.bombs = value;
                // Bombs are held to 0 to 3. When they run out, assigning the current selection to
                // itself reruns its setter, which moves the selection off the empty weapon.
                instance.bombs = (int)MathHelper.Clamp((float)instance.bombs, 0f, 3f);
                if (instance.bombs == 0)
                {
                    CurrentSpecialWeapon = CurrentSpecialWeapon;
                }
            }
        }

        [XmlIgnore]
        public static int Missiles
        {
            get
            {
                return instance.missiles;
            }
            set
            {
                instance.missiles = value;
                // Missiles cap at 9, unlike bombs and boosts.
                instance.missiles = (int)MathHelper.Clamp((float)instance.missiles, 0f, 9f);
                if (instance.missiles == 0)
                {
                    CurrentSpecialWeapon = CurrentSpecialWeapon;
                }
            }
        }

        [XmlIgnore]
        public static int Boosts
        {
            get
            {
                return instance.boosts;
            }
            set
            {
                instance.boosts = value;
                instance.boosts = (int)MathHelper.Clamp((float)instance.boosts, 0f, 3f);
                if (instance.boosts == 0)
                {
                    CurrentSpecialWeapon = CurrentSpecialWeapon;
                }
            }
        }

        [XmlIgnore]
        public static int CurrentSpecialWeapon
        {
            get
            {
                return instance.currentSpecialWeapon;
            }
            set
            {
                // The value is stored first and then corrected. With no stock at all it becomes
                // -1; otherwise an empty slot moves on to the next one through recursion, and 3
                // wraps to 0.
                instance.currentSpecialWeapon = value;
                
                if (instance.missiles == 0 && instance.bombs == 0 && instance.boosts == 0)
                {
                    instance.currentSpecialWeapon = -1;
                }
                else if (instance.currentSpecialWeapon == 0 && instance.missiles == 0)
                {
                    // Example: with missiles 2, bombs 0 and boosts 0, setting 1 goes 1 to 2 to 3
                    // to 0 and stops at Missile. The recursion ends because at least one count is
                    // nonzero.
                    CurrentSpecialWeapon = 1;
                }
                else if (instance.currentSpecialWeapon == 1 && instance.bombs == 0)
                {
                    CurrentSpecialWeapon = 2;
                }
                else if (instance.currentSpecialWeapon == 2 && instance.boosts == 0)
                {
                    CurrentSpecialWeapon = 3;
                }
                else if (instance.currentSpecialWeapon >= 3)
                {
                    CurrentSpecialWeapon = 0;
                }
            }
        }

        /// <summary>
        /// These public fields are the saved copies of the stats the static properties expose. Only
        /// the properties apply the clamps.
        /// </summary>
        public int lives;
        public int maxHP;
        public int attackDefense;
        public int collisionDefense;
        public int shields;
        public int attackPower;
        public int numberOfGuns;
        public bool hasBeamWeapons;
        public float maxSpeed;
        public float minSpeed;
        public float firingDelay;
        public float beamFiringDelay;
        public int bombs;
        public int missiles;
        public int boosts;
        public int currentSpecialWeapon;

        #endregion

        
        public static void Initialize()
        {
            // Gives a zeroed state: every count and stat is 0, and upgradesPurchased and
            // playerImage are null.
            instance = new GameState();
        }

        public static void Load(GameState state)
        {
            // The controller is not saved, so the one in use now is carried into the loaded state.
            state.activeController = instance.activeController;
            // So is the player's image, which the load then fills from its own file.
            state.playerImage = instance.playerImage;
            // Static data such as the current screen, viewport and Random is untouched by this
            // swap.
            instance = state;
        }

        public static void Reset(SpriteBatch spriteBatch)
        {
            // Each new game draws on its own copy of the default ship.
            Color[] ship = new Color[GraphicsHelper.DefaultShip.Width * GraphicsHelper.DefaultShip.Height];
            GraphicsHelper.DefaultShip.GetData<Color>(ship);
            PlayerImage = new Texture2D(spriteBatch.GraphicsDevice, GraphicsHelper.DefaultShip.Width, GraphicsHelper.DefaultShip.Height);
            PlayerImage.SetData<Color>(ship);
            
            // With a fixed seed, everything drawn from GameState.Random repeats the same way in
            // each new game.
            Random = new Random(459638);

            Lives = 5;
            MaxHP = 100;
            PlayerHP = 100;
            AttackDefense = 0;
            AttackPower = 0;
            CollisionDefense = 0;
            NumberOfGuns = 1;
            Shields = 0;
            // Setting Bombs, Missiles and then Boosts to 0 reruns the weapon selection each time.
            // After the last one, with all stock at 0, CurrentSpecialWeapon ends at -1.
            Bombs = 0;
            Missiles = 0;
            Boosts = 0;
            MaxSpeed = 300;
            MinSpeed = 250;
            HasBeamWeapons = false;
            BeamFiringDelay = 3f;
            FiringDelay = .2f;
            Points = 0;
            CurrentLevelIndex = -1;

            PlayerLocalBounds = new Rectangle(16, 24, 32, 16);

        }

        public static bool SpendPoints(int points)
        {
            // Spends only when enough points remain and otherwise leaves Points unchanged. A
            // negative amount passes the check and adds points, still capped at 99999.
            if (Points >= points)
            {
                Points -= points;
                return true;
            }
            else
                return false;
           
        }

        public static GameState GetInstance()
        {
            // Returns a copy of the struct, so changing its value fields does not change the
            // shared state. Its upgrade list is still the same object.
            return instance;
        }
    }
}
