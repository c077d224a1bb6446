using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using BorderWars.Items;
using BorderWars.Enemies;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
namespace BorderWars
{
    /// <summary>
    /// A uniform grid of tiles with collections of gems and enemies.
    /// The level owns the player and controls the game's win and lose
    /// conditions as well as scoring.
    /// </summary>
    public class Level : IDisposable
    {
        // Physical structure of the level.
        private Tile[,] tiles;
        private Layer[] layers;
        // The layer which entities are drawn on top of.
        private const int EntityLayer = 3;

        // The player, collectibles, enemies and projectiles.
        private Player player;
        private List<Item> items = new List<Item>();
        private List<Enemy> enemies = new List<Enemy>();
        /// <summary>
        /// Projectiles and effects live in fixed pools filled by LoadLists. Entries are reused by
        /// toggling IsActive and are never removed.
        /// </summary>
        private List<Projectile> playerProjectiles = new List<Projectile>();
        private List<Projectile> enemyProjectiles = new List<Projectile>();
        private List<VisualEffect> effects = new List<VisualEffect>();
        public bool ConfirmExitToMenu = false;
        public bool ConfirmExitGame = false;
        private bool showControls = false;
        public Tile[,] Tiles
        {
            get { return tiles; }
        }

        public Player Player
        {
            get { return player; }
        }
        public bool ShowControls
        {
            get { return showControls; }
            set { showControls = value; }
        }
        public Enemy Boss
        {
            get; set;
        }

        private bool showBossMeter = false;

        public bool ShowBossMeter
        {
            get { return showBossMeter; }
            set { showBossMeter = value; }
        }

        // Key locations in the level.
        private static readonly Point InvalidPosition = new Point(-1, -1);
        /// <summary>
        /// InvalidPosition marks a point that has not been placed. A missing exit fails loading,
        /// but the boss checkpoint may keep (-1, -1).
        /// </summary>
        private Point exit = InvalidPosition;
        private Point boss = InvalidPosition;
        private Vector2 start;

        private float cameraPosition;
        private float visibleEdge;

        // Level game state.
        private bool reachedExit;
        private TimeSpan timeRemaining;
        private const int PointsPerSecond = 2;

        //Randomness for projectiles
        Random random = new Random(70786);
        //Music variable
        int songNum;
        //Background number
        int background;
        //Number of underlays behind platforms
        int numberOfUnderlays;
        //Underlay scroll speeds
        float underlayScrollRate;
        //Number of overlays in front of platforms
        int numberOfOverlays;
        //Overlay scroll speeds
        float overlayScrollRate;
        //Chosen tile set name
        string tileSet;
        //Boss HP
        public int BossHP
        {
            get; set;
        }
        public int MaxBossHP
        {
            get; set;
        }
        //Special Effect while transitioning out of the levels
        TextureString displayTitle;
        TextureString displaySubtitle;

        public ContentManager Content { get { return content; } }
        ContentManager content;

        public int getSongNumber()
        {
            return songNum;
        }

        public int BackGround
        {
            get { return background; }
        }

        public int NumberOfUnderlays
        {
            get { return numberOfUnderlays; }
        }

        public float UnderlayScrollRate
        {
            get { return underlayScrollRate; }
        }

        public int NumberOfOverlays
        {
            get { return numberOfOverlays; }
        }

        public float OverlayScrollRate
        {
            get { return overlayScrollRate; }
        }

        public string TileSet
        {
            get { return tileSet; }
        }

        public TextureString DisplayTitle
        {
            get
            {
                // Loading runs on another thread, so the title can be read before it is set; until
                // then an empty texture string is returned.
                if (displayTitle == null)
                {
                    return GraphicsHelper.GetTextureString("");
                }
                return displayTitle;
            }
        }

        public TextureString DisplaySubtitle
        {
            get
            {
                if (displaySubtitle == null)
                {
                    return GraphicsHelper.GetTextureString("");
                }
                return displaySubtitle;
            }
        }

        private bool isLoaded = false;
        public bool IsLoaded
        {
            get { return isLoaded; }
        }
        //Level Path
        string path;

        //Music Classes
        SoundEffect hitSound;
        SoundEffect celebrateSound;
        float notesAnimationTimer = 0;
        float writingAnimationTimer = 0;

        /// <summary>
        /// Per-line layout of the bonus writing animation, as fractions of the screen. Line i is
        /// drawn from 1 - widths[i] to 1 - widths[i - 1] across, and from offsets[i] down to
        /// heights[i]. All three arrays must hold the same number of entries, widths must increase,
        /// and each height must exceed its offset.
        /// </summary>
        float[] widths = { 0.12f, 0.15f, 0.22f, 0.235f, 0.31f, 0.37f, 0.4f,
        0.46f, 0.525f, 0.55f, 0.61f, 0.64f, 0.67f, 0.74f,
        0.795f, 0.86f};

        float[] heights = { 0.52f, 0.52f, 0.6f, 0.58f, 0.75f, 0.61f, 0.59f,
            0.59f, 0.58f, 0.78f, 0.67f, 0.65f, 0.78f, 0.78f, 0.81f, 0.9f };

        float[] offsets = { 0.45f, 0.45f, 0.45f, 0.45f, 0.45f, 0.45f, 0.45f,
            0.45f, 0.48f, 0.52f, 0.52f, 0.5f, 0.53f, 0.51f, 0.52f, 0.55f };

        int currentLine = 0;

        float pencilOffset = 0; 
        /// <summary>
        /// Constructs a new level.
        /// </summary>
        public Level(IServiceProvider serviceProvider, string path)
        {
            // Create a new content manager to load content used just by this level.
            content = new ContentManager(serviceProvider, "Content");

            this.path = path;

            isLoaded = false;

            // The level file and its content load on a separate thread, so the constructor returns
            // at once. Until loading finishes, IsLoaded is false and Player may be null, and
            // Update and Draw return early while IsLoaded is false.
            ThreadStart ts = new ThreadStart(LoadContent);
            Thread t = new Thread(new ThreadStart(ts));
            t.Start();
        }

        /******************************
         * Loading Tile Functions
         ******************************/
        private void LoadContent()
        {
            // Load sounds.
            LoadSounds();

            // Load background layers and textures.
            LoadTiles(path);
            LoadLists();
            // LoadTiles must have run first, because it reads the background number, layer counts
            // and scroll rates used here.
            layers = new Layer[5];
            layers[0] = new Layer(Content, "Backgrounds/Layer0", 1, .5f);
            layers[1] = new Layer(Content, "Backgrounds/Layer1", 1, .5f);
            // Layer 2 comes from one of four shared folders (background % 4), while layers 3 and 4
            // come from the background's own folder. With background 6, layer 2 loads from
            // Backgrounds/2 and layers 3 and 4 load from Backgrounds/6.
            layers[2] = new Layer(Content, "Backgrounds/" + background % 4 + "/Layer2", 3, .5f);
            layers[3] = new Layer(Content, "Backgrounds/" + background + "/Layer3", numberOfUnderlays, underlayScrollRate);
            layers[4] = new Layer(Content, "Backgrounds/" + background + "/Layer4", numberOfOverlays, overlayScrollRate);

            // Loading has finished
            isLoaded = true;
            Player.ResetBossStatus();
        }

        /// <summary>
        /// Loads sounds.
        /// </summary>
        private void LoadSounds()
        {
            // hit sound
            hitSound = content.Load<SoundEffect>("Sounds/Hit");
            celebrateSound = content.Load<SoundEffect>("Sounds/celebrate");
        }
        /// <summary>
        /// Iterates over every tile in the structure file and loads its
        /// appearance and behavior. This method also validates that the
        /// file is well-formed with a player start point, exit, etc.
        /// </summary>
        /// <param name="path">
        /// The name of the level file to load. Should not include the
        /// file extension.
        /// </param>
        private void LoadTiles(string path)
        {
            // Variable to hold the width of the current line while checking
            // the file
            int width;
            //Variable to hold the height of the current file
            List<string> lines = new List<string>();
            // Load the level and ensure all of the lines are the same width.
            using (StreamReader reader = new StreamReader(path))
            {
                //The level title
                string line = reader.ReadLine();
                // The header has one value per line: title, subtitle, time limit, song,
                // background, underlay count, underlay scroll rate, overlay count, overlay scroll
                // rate and tile set. Grid rows follow it. A header line too short for its
                // Substring throws while loading.
                displayTitle = GraphicsHelper.GetTextureString(line);
                //The level subtitle
                line = reader.ReadLine();
                displaySubtitle = GraphicsHelper.GetTextureString(line);
                //Time limit
                line = reader.ReadLine();
                // The line is read with TimeSpan.Parse, so it takes the hh:mm:ss form, such as
                // 00:02:30 for two and a half minutes.
                timeRemaining = TimeSpan.Parse(line);
                //Level song
                line = reader.ReadLine().Substring(0, 2).Trim();
                // Numeric header values sit in fixed-width fields. Only the first two characters
                // are read and trimmed, so "7 " and "07" both give 7, and anything after the field
                // is ignored. Parsing uses the invariant culture.
                songNum = Convert.ToInt32(line, System.Globalization.CultureInfo.InvariantCulture);
                //Background Number
                line = reader.ReadLine().Substring(0, 2).Trim();
                background = Convert.ToInt32(line, System.Globalization.CultureInfo.InvariantCulture);
                //Number of Underlays
                line = reader.ReadLine().Substring(0, 2).Trim();
                numberOfUnderlays = Convert.ToInt32(line, System.Globalization.CultureInfo.InvariantCulture);
                //Scroll Rates
                line = reader.ReadLine().Substring(0, 3).Trim();
                // Scroll rates use a three-character field such as "0.5", always with a period as
                // the decimal separator.
                underlayScrollRate = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
                //Number of Overlays
                line = reader.ReadLine().Substring(0, 2).Trim();
                numberOfOverlays = Convert.ToInt32(line, System.Globalization.CultureInfo.InvariantCulture);
                //Scroll Rate
                line = reader.ReadLine().Substring(0, 3).Trim();
                overlayScrollRate = (float)Convert.ToDouble(line, System.Globalization.CultureInfo.InvariantCulture);
                //Tile Set
                line = reader.ReadLine().Substring(0, 2).Trim();
                // Only the first two characters are kept. They form the folder prefix for the
                // decoration tiles '0' to '9'.
                tileSet = line;
                //First line of actual tile data
                line = reader.ReadLine();
                // The first grid row sets the width that every later row must match. At least one
                // row must follow the header, since a null line here has no Length.
                width = line.Length;
                //Read tile data
                while (line != null)
                {
                    lines.Add(line);
                    // lines.Count is the row just added, counted from 1 at the first grid row, and
                    // is the number the message reports.
                    if (line.Length != width)
                        throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    line = reader.ReadLine();
                }
            }

            // Allocate the tile grid.
            tiles = new Tile[width, lines.Count];

            // Loop over every tile position,
            for (int y = 0; y < Height; ++y)
            {
                // The grid is indexed [x, y]. Width and Height read its dimensions, so it must be
                // allocated before this loop.
                for (int x = 0; x < Width; ++x)
                {
                    // to load each tile.
                    char tileType = lines[y][x];
                    tiles[x, y] = LoadTile(tileType, x, y);
                }
            }

            // Verify that the level has a beginning and an end.
            if (Player == null)
                throw new NotSupportedException("A level must have a starting point.");
            // Only the start and the exit are required; the boss checkpoint may be absent.
            if (exit == InvalidPosition)
                throw new NotSupportedException("A level must have an exit.");
        }

        /// <summary>
        /// Loads an individual tile's appearance and behavior.
        /// </summary>
        /// <param name="tileType">
        /// The character loaded from the structure file which
        /// indicates what should be loaded.
        /// </param>
        /// <param name="x">
        /// The X location of this tile in tile space.
        /// </param>
        /// <param name="y">
        /// The Y location of this tile in tile space.
        /// </param>
        /// <returns>The loaded tile.</returns>
        private Tile LoadTile(char tileType, int x, int y)
        {
            switch (tileType)
            {
                // Blank space
                case '.':
                    return new Tile(null, TileCollision.Passable);

                // Exit
                case 'X':
                    return LoadExitTile(x, y);

                // Boss Checkpoint
                case 'B':
                    return LoadBossTile(x, y);

                // Boss0 Core
                case 'E':
                    return LoadEnemyTile(new Boss0Core(this, GetBounds(x, y).GetBottomCenter()));
                    
                // Boss0
                case 'F':
                    return LoadEnemyTile(new Boss0(this, GetBounds(x, y).GetBottomCenter()));

                // Boss0Gun
                case 'H':
                    return LoadEnemyTile(new Boss0Gun(this, GetBounds(x, y).GetBottomCenter()));
                
                // Boss0Cannon
                case 'J':
                    return LoadEnemyTile(new Boss0Cannon(this, GetBounds(x, y).GetBottomCenter()));

                // Boss2
                case 'M':
                    return LoadEnemyTile(new Boss2(this, GetBounds(x,y).GetBottomCenter()));

                // Death Gateway
                case 'N':
                    return LoadEnemyTile(new DeathGatewayEnemy(this, GetBounds(x,y).GetBottomCenter(), x, y));

                // Boss1
                case 'P':
                    return LoadEnemyTile(new Boss1(this, GetBounds(x, y).GetBottomCenter()));

                // Boss 3
                case 'Y':
                    return LoadEnemyTile(new Boss3(this, GetBounds(x, y).GetBottomCenter()));

                // Boss 4
                case 'Z':
                     return LoadEnemyTile(new Boss4(this, GetBounds(x, y).GetBottomCenter()));

                // Trench Enemy
                case 'a':
                     return LoadEnemyTile(new TrenchEnemy(this, GetBounds(x, y).GetBottomCenter()));
                 
                // Bomb Enemy
                case 'b':
                    return LoadEnemyTile(new BombEnemy(this, GetBounds(x, y).GetBottomCenter()));
               
                // Charging Easy Enemy
                case 'c':
                   return LoadEnemyTile(new ChargingEasyEnemy(this, GetBounds(x, y).GetBottomCenter()));

                // Charging Medium Enemy
                case 'd':
                    return LoadEnemyTile(new ChargingMediumEnemy(this, GetBounds(x, y).GetBottomCenter()));
                    
                // Charging Hard Enemy
                case 'e':
                    return LoadEnemyTile(new ChargingHardEnemy(this, GetBounds(x, y).GetBottomCenter()));
                    
                // Flock Easy Enemy
                case 'f':
                    return LoadEnemyTile(new FlockEasyEnemy(this, GetBounds(x, y).GetBottomCenter()));

                // Flock Medium Enemy
                case 'g':
                    return LoadEnemyTile(new FlockMediumEnemy(this, GetBounds(x, y).GetBottomCenter()));
                    
                // Flock Hard Enemy
                case 'h':
                    return LoadEnemyTile(new FlockHardEnemy(this, GetBounds(x, y).GetBottomCenter()));
                    
                // Force Field Enemy
                case 'i':
                    return LoadEnemyTile(new ForceFieldEnemy(this, GetBounds(x, y).GetBottomCenter()));
                    
                // Gateway Enemy
                case 'j':
                    return LoadEnemyTile(new GatewayEnemy(this, GetBounds(x, y).GetBottomCenter(), x, y));

                // Flock Leader Enemy
                case 'l':
                    return LoadEnemyTile(new FlockLeaderEnemy(this, GetBounds(x, y).GetBottomCenter()));

                // Missile Enemy
                case 'm':
                    return LoadEnemyTile(new MissileEnemy(this, GetBounds(x,y).GetBottomCenter()));
                    
                // Boost Enemy
                case 'o':
                    return LoadEnemyTile(new BoostEnemy(this, GetBounds(x, y).GetBottomCenter()));
                    
                // Rock Enemy
                case 'r':
                    return LoadEnemyTile(new RockEnemy(this, GetBounds(x, y).GetBottomCenter()));
                   
                // Turret Enemy
                case 't':
                    return LoadEnemyTile(new TurretEnemy(this, GetBounds(x, y).GetBottomCenter()));
                   
                // BouncingEasy Enemy
                case 'u':
                    return LoadEnemyTile(new BouncingEasyEnemy(this, GetBounds(x, y).GetBottomCenter()));
                    
                // BouncingMedium Enemy
                case 'v':
                    return LoadEnemyTile(new BouncingMediumEnemy(this, GetBounds(x, y).GetBottomCenter()));
                    
                // BouncingHard Enemy
                case 'w':
                    return LoadEnemyTile(new BouncingHardEnemy(this, GetBounds(x, y).GetBottomCenter()));

                // SideTurret Enemy
                case '=':
                    return LoadEnemyTile(new SideTurretEnemy(this, GetBounds(x, y).GetBottomCenter()));

                // UpsideDown Enemy
                case 'T':
                    return LoadEnemyTile(new UpsideDownTurretEnemy(this, GetBounds(x, y).GetBottomCenter()));

                // Swarm Easy Enemy
                case 'x':
                    return LoadEnemyTile(new SwarmEasyEnemy(this, GetBounds(x,y).GetBottomCenter()));

                // Swarm Medium Enemy
                case 'y':
                    return LoadEnemyTile(new SwarmMediumEnemy(this, GetBounds(x,y).GetBottomCenter()));

                // Swarm Hard Enemy
                case 'z':
                    return LoadEnemyTile(new SwarmHardEnemy(this, GetBounds(x,y).GetBottomCenter()));

                // Player 1 start point
                case '!':
                    return LoadStartTile(x, y);
                
                // Breakable block
                case ':':
                    return LoadTile("Breakable", TileCollision.Breakable, 5);

                // Breakable gate platform
                case '#':
                    // Gate platforms and gate backgrounds share the Breakable collision, so player
                    // projectiles damage them like breakable blocks, but they start with
                    // Int32.MaxValue hit points.
                    return LoadTile("Gateway", TileCollision.Breakable, Int32.MaxValue);

                // Breakable gate background
                case ';':
                    // An empty name gives a tile with no texture. The LoadTile overload checks for
                    // it instead of loading "Tiles/".
                    return LoadTile("", TileCollision.Breakable, Int32.MaxValue);

                // Background decorations
                case '0':
                    return LoadTile(tileSet + "/dec0", TileCollision.Impassable);
                case '1':
                    return LoadTile(tileSet + "/dec1", TileCollision.Impassable);
                case '2':
                    return LoadTile(tileSet + "/dec2", TileCollision.Impassable);
                case '3':
                    return LoadTile(tileSet + "/dec3", TileCollision.Impassable);
                case '4':
                    return LoadTile(tileSet + "/dec4", TileCollision.Impassable);
                case '5':
                    return LoadTile(tileSet + "/dec5", TileCollision.Impassable);
                case '6':
                    return LoadTile(tileSet + "/dec6", TileCollision.Impassable);
                case '7':
                    return LoadTile(tileSet + "/dec7", TileCollision.Impassable);
                case '8':
                    return LoadTile(tileSet + "/dec8", TileCollision.Impassable);
                case '9':
                    return LoadTile(tileSet + "/dec9", TileCollision.Impassable);

                // Diagonal bottom left block
                case '/':
                    // The rectangle is the solid part inside the tile cell, offset from its
                    // top-left corner. GetBounds adds it to the cell position.
                    return LoadTile("DiagBL_Block", TileCollision.Impassable, new Rectangle(16, 10, 16, 14));

                // Diagonal bottom right block
                case '\\':
                    return LoadTile("DiagBR_Block", TileCollision.Impassable, new Rectangle(0, 10, 16, 14));

                // Horizontal block
                case '-':
                    return LoadTile("Horiz_Block", TileCollision.Impassable, new Rectangle(0, 10, 32, 4));

                // Vertical block
                case '|':
                    return LoadTile("Vert_Block", TileCollision.Impassable, new Rectangle(14, 0, 4, 24));

                // Diagonal top left block
                case '%':
                    return LoadTile("DiagUL_Block", TileCollision.Impassable, new Rectangle(0, 0, 16, 14));

                // Diagonal top right block
                case '&':
                    return LoadTile("DiagUR_Block", TileCollision.Impassable, new Rectangle(16, 0, 16, 14));

                // Rounded corner top right block
                case 'C':
                    return LoadTile("RoundUR_Block", TileCollision.Impassable, new Rectangle(16, 0, 16, 14));

                // Rounded corner top left block
                case 'D':
                    return LoadTile("RoundUL_Block", TileCollision.Impassable, new Rectangle(0, 0, 16, 14));

                // Rounded corner bottom right block
                case ')':
                    return LoadTile("RoundBR_Block", TileCollision.Impassable, new Rectangle(0, 10, 16, 14));

                // Rounded corner bottom left block
                case '(':
                    return LoadTile("RoundBL_Block", TileCollision.Impassable, new Rectangle(16, 10, 16, 14));

                // Inner corner top right block
                case '}':
                    return LoadTile("UR_Block", TileCollision.Impassable, new Rectangle(0, 0, 16, 14));

                // Inner corner top left block
                case '{':
                    return LoadTile("UL_Block", TileCollision.Impassable, new Rectangle(16, 0, 16, 14));

                // Inner corner bottom right block
                case ']':
                    return LoadTile("BR_Block", TileCollision.Impassable, new Rectangle(0, 10, 16, 14));

                // Inner corner bottom left block
                case '[':
                    return LoadTile("BL_Block", TileCollision.Impassable, new Rectangle(16, 10, 16, 14));

                // Invisible block
                case 'I':
                    return LoadTile("Invisible", TileCollision.Impassable);

                 // Damage Horiz Platform
                case '~':
                    // Damaging platforms animate at 0.10 s per frame and deal 10 damage. '~' uses
                    // a thin strip low in the cell, while '^' and 'V' fill the whole cell.
                    return LoadTile("Damage_Horiz", 0.10f, true, TileCollision.Impassable, new Rectangle(0, 18, 32, 4), Int32.MaxValue, 10);
                   
                // Damage Up Platform
                case '^':
                    return LoadTile("Damage_Up", 0.10f, true, TileCollision.Impassable, Int32.MaxValue, 10);
                    
                // Damage Down Platform
                case 'V':
                    return LoadTile("Damage_Down", 0.10f, true, TileCollision.Impassable, Int32.MaxValue, 10);

                // Unknown tile type character
                default:
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
            }
        }

        /// <summary>
        /// Creates a new tile. The other tile loading methods typically chain to this
        /// method after performing their special logic.
        /// </summary>
        /// <param name="name">
        /// Path to a tile texture relative to the Content/Tiles directory.
        /// </param>
        /// <param name="collision">
        /// The tile collision type for the new tile.
        /// </param>
        /// <returns>The new tile.</returns>
        private Tile LoadTile(string name, TileCollision collision)
        {
            return new Tile(Content.Load<Texture2D>("Tiles/" + name), collision);
        }


        /// <summary>
        /// Creates a new tile. The other tile loading methods typically chain to this
        /// method after performing their special logic.
        /// </summary>
        /// <param name="name">
        /// Path to a tile texture relative to the Content/Tiles directory.
        /// </param>
        /// <param name="collision">
        /// The tile collision type for the new tile.
        /// </param>
        /// <param name="bounds">
        /// The new tile's bounding rectangle.
        /// </param>
        /// <returns>The new tile.</returns>
        private Tile LoadTile(string name, TileCollision collision, Rectangle bounds)
        {
            return new Tile(Content.Load<Texture2D>("Tiles/" + name), 0.10f, true, collision, bounds, Int32.MaxValue, 0);
        }

        private Tile LoadTile(string name, TileCollision collision, int hp)
        {
            if (!name.Equals(""))
                return new Tile(Content.Load<Texture2D>("Tiles/" + name), collision, hp);
            else
                return new Tile(null, collision, hp);
        }

        private Tile LoadTile(string name, float frameTime, bool loop, TileCollision collision, 
            int hp, int damage)
        {
            if (!name.Equals(""))
                return new Tile(Content.Load<Texture2D>("Tiles/" + name), frameTime, loop, collision, 
                    new Rectangle(0, 0, Tile.Width, Tile.Height), hp, damage);
            else
                return new Tile(null, frameTime, loop, collision, new Rectangle(0, 0, Tile.Width, Tile.Height), 
                    hp, damage);
        }
        
        private Tile LoadTile(string name, float frameTime, bool loop, TileCollision collision,
            Rectangle bounds, int hp, int damage)
        {
            if (!name.Equals(""))
                return new Tile(Content.Load<Texture2D>("Tiles/" + name), frameTime, loop, collision, bounds, hp, damage);
            else
                return new Tile(null, frameTime, loop, collision, bounds, hp, damage);
        }

        /// <summary>
        /// Creates a new tile for the player start location.
        /// </summary>
        /// <param name="x">The player start tile's X position in tile space.</param>
        /// <param name="y">The player start tile's Y position in tile space.</param>
        /// <returns>The new tile.</returns>
        private Tile LoadStartTile(int x, int y)
        {
            if (Player != null)
                throw new NotSupportedException("A level may only have one starting point.");

            start = GetBounds(x, y).GetBottomCenter();
            player = new Player(this, start);

            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Creates a new tile for the exit location.
        /// </summary>
        /// <param name="x">The exit tile's X position in tile space.</param>
        /// <param name="y">The exit tile's Y position in tile space.</param>
        /// <returns>The new tile.</returns>
        private Tile LoadExitTile(int x, int y)
        {
            if (exit != InvalidPosition)
                throw new NotSupportedException("A level may only have one exit.");
            // Only the cell centre is kept. Update compares the player's centre X with it, so
            // crossing the column is enough at any height.
            exit = GetBounds(x, y).Center;
            return new Tile(GraphicsHelper.Exit, 0.5f, 2, true, TileCollision.Passable, new Rectangle(0, 0, 0, 0), 0, 0);
        }

        /// <summary>
        /// Creates a new tile for the boss checkpoint location.
        /// </summary>
        /// <param name="x">The boss tile's X position in tile space.</param>
        /// <param name="y">The boss tile's Y position in tile space.</param>
        /// <returns>The new tile.</returns>
        private Tile LoadBossTile(int x, int y)
        {
            if (boss != InvalidPosition)
                throw new NotSupportedException("A level may only have one exit.");
            // Only the X of the centre is used. Update fires the checkpoint once the player's
            // right edge passes it.
            boss = GetBounds(x, y).Center;
            return new Tile(null, TileCollision.Passable);
        }
       
        /// <summary>
        /// Creates a new enemy tile
        /// </summary>
        /// <param name="enemy">
        /// the enemy to load in
        /// </param>
        /// <returns>The new tile.</returns>
        private Tile LoadEnemyTile(Enemy enemy)
        {
            // Enemies occupy a passable empty cell; they live in the enemies list, not in the
            // grid.
            enemies.Add(enemy);
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Creates a new health tile
        /// </summary>
        /// <param name="x">The health tile's X position in tile space.</param>
        /// <param name="y">The health tile's Y position in tile space.</param>
        /// <returns>The new tile.</returns>
        private Tile LoadHealthTile(int x, int y)
        {
            Point healthLocation = GetBounds(x, y).Center;
            items.Add(new HealthPickup(this, new Vector2(healthLocation.X, healthLocation.Y)));
            return new Tile(null, TileCollision.Passable);
        }
        /// <summary>
        /// Loads the lists by initializing every Projectile, VisualEffect,
        /// and EnemyProjectile in the game
        /// </summary>
        private void LoadLists()
        {
                // Each pool holds 50 entries. When every entry is active, PlayerFire, EnemyFire
                // and CreateEffect find no free one, and the shot or effect is skipped.
                for (int j = 0; j < 50; j++)
                {
                    enemyProjectiles.Add(new Projectile(this));
                    playerProjectiles.Add(new Projectile(this));
                    effects.Add(new VisualEffect(this));
                }
        }

        /// <summary>
        /// Unloads the level content.
        /// </summary>
        public void Dispose()
        {
          // This unloads everything this level's own ContentManager loaded, so the level's
          // textures and sounds are unusable afterwards.
          Content.Unload();
        }

        /// <summary>
        /// Gets the collision mode of the tile at a particular location.
        /// This method handles tiles outside of the levels boundries by making it
        /// impossible to escape past the top of the level, but allowing things
        /// to jump beyond the sides and bottom of the level.
        /// </summary>
        /// <param name="x">The tile X coordinate.</param>
        /// <param name="y">The tile Y coordinate.</param>
        /// <returns>The collision mode of the tile.</returns>
        public TileCollision GetCollision(int x, int y)
        {
            // Prevent escaping past the level ends.
            if (x < 0 || x >= Width)
                return TileCollision.Impassable;

            // Allow jumping past the level top and falling through the bottom.
            if (y < 0 || y >= Height)
                return TileCollision.Passable;
            return tiles[x, y].Collision;
        }

        /// <summary>
        /// Checks which enemies collide with the boundingRect
        /// </summary>
        /// <param name="boundingRect">
        /// {@link Rectangle} the collision rectangle
        /// </param>
        /// <returns>
        /// Returns every {@ link Enemy} that collides with the rectangle.
        /// </returns>
        public List<Enemy> CheckEnemyCollisions(Rectangle boundingRect)
        {
            List<Enemy> enemies_collided = new List<Enemy>();

            foreach (Enemy n in enemies)
            {
                if (boundingRect.Intersects(n.CollisionBoundingRectangle))
                    enemies_collided.Add(n);
            }

            return enemies_collided;
        }
        /// <summary>
        /// Checks if the boundingCircle collsions with an enemy, and returns it if true
        /// </summary>
        /// <param name="boundingRect">
        /// {@link Cirlce} the collision rectangle
        /// </param>
        /// <returns>
        /// Returns a {@ link Enemy} that collides with the rectangle, null otherwise.
        /// </returns>
        public Enemy CheckEnemyCollision(Circle boundingCircle, int damage)
        {
            // This returns the first match in list order, so one shot hits at most one enemy.
            // Inactive and off-screen enemies are ignored.
            foreach (Enemy n in enemies)
            {
                if (n.IsActive && n.IsOnScreen())
                {
                    // Only the attack rectangle takes damage. Damage is scaled by (10 +
                    // AttackPower) / 10 in integer maths, multiplying first. 10 damage at
                    // AttackPower 5 gives 150 / 10 = 15, and 7 at AttackPower 3 gives 91 / 10 = 9.
                    if (boundingCircle.Intersects(n.AttackBoundingRectangle))
                    {
                        hitSound.Play();
                        n.InflictDamage(damage * (10 + GameState.AttackPower) / 10);
                        return n;
                    }
                    // Touching only the collision rectangle returns the enemy without damage, and
                    // the caller still uses up the projectile.
                    if (boundingCircle.Intersects(n.CollisionBoundingRectangle))
                        return n;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Checks if a top or bottom leader box of a flock member is colliding with 
        /// another flock member. If true, returns the flock member
        /// </summary>
        /// <param name="enemy">
        /// {@link Enemy} The current flock member that needs a leader
        /// </param>
        /// <returns>
        /// Returns a {@ link FlockEnemy} that is colliding with the leader box, null otherwise.
        /// </returns>
        public FlockEnemy CheckLeader(FlockEnemy enemy)
        {
            float bestDist = 0.0f;
            FlockEasyEnemy bestLeader = null;
            for(int i = 0; i < enemies.Count; i++)
            {
                Enemy n = enemies[i];
                // Candidates are active FlockEasyEnemy instances to the left of the asking enemy,
                // other than the asking enemy itself.
                if (n is FlockEasyEnemy && !n.Equals(enemy) && n.IsActive && n.Position.X < enemy.Position.X)
                {
                    // A candidate that already follows this enemy is skipped, so two members never
                    // lead each other.
                    if((((FlockEasyEnemy)n).CurrentlyFollowing == null) 
                        || (((FlockEasyEnemy)n).CurrentlyFollowing != null && !((FlockEasyEnemy)n).CurrentlyFollowing.Equals(enemy)))
                    {
                        float intersectAmt;
                        Vector2 intersect = enemy.TopLeaderBox.GetIntersectionDepth(n.CollisionBoundingRectangle);
                        // The score is the deeper of the two overlaps, top or bottom leader box.
                        intersectAmt = Math.Max(intersect.Length(),
                            enemy.BottomLeaderBox.GetIntersectionDepth(n.CollisionBoundingRectangle).Length());

                        // Only an overlapping candidate counts. Because the comparison is >=,
                        // ties go to the later enemy in the list.
                        if (intersectAmt > 0.0f && intersectAmt >= bestDist)
                        {
                            bestDist = intersectAmt;
                            bestLeader = (FlockEasyEnemy) n;
                        }
                    }
                }
            }
            return bestLeader;
        }

        /// <summary>
        /// Gets the bounding rectangle of a tile in world space.
        /// </summary>        
        public Rectangle GetBounds(int x, int y)
        {
            // Inside the grid, the tile's local bounds shape the rectangle. The horizontal block
            // '-' at (3, 2) gives x = 3 * Tile.Width, y = 2 * Tile.Height + 10 and size 32 x 4.
            // Outside the grid a full cell is returned, so callers may pass any coordinates.
            if (x >= 0 && x < Tiles.GetLength(0) && y >= 0 && y < Tiles.GetLength(1))
            {
                Rectangle local = Tiles[x, y].LocalBounds;
                return new Rectangle(x * Tile.Width + local.X, y * Tile.Height + local.Y, local.Width, local.Height);
            }
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }

        /// <summary>
        /// Width of level measured in tiles.
        /// </summary>
        public int Width
        {
            get { return tiles.GetLength(0); }
        }

        /// <summary>
        /// Height of the level measured in tiles.
        /// </summary>
        public int Height
        {
            get { return tiles.GetLength(1); }
        }

        #region Update
        /// <summary>
        /// Updates all objects in the world, performs collision between them,
        /// and handles the time limit with scoring.
        /// </summary>
        public void Update(
            GameTime gameTime, bool paused)
        {
            // if the level has not finished loading
            if (!isLoaded)
                return;

            // Pause while the player is dead or time is expired.
            if (!paused && !Guide.IsVisible)
            {
                // Controller
                if(GamePad.GetState(GameState.ActiveController).IsConnected)
                    ScrollCamera(gameTime, GameState.Viewport);
            }
            // The paused flag and the Guide only stop the camera; the branches below run
            // regardless of them.
            int amt;
            // Only one branch runs per frame: dead or out of time comes first, then the exit
            // tally, then normal play.
            if (!Player.IsAlive || TimeRemaining == TimeSpan.Zero)
            {
                // Still want to perform physics on the player.
                Player.ApplyPhysics(gameTime);
            }
            else if (ReachedExit)
            {
                // Animate the time being converted into points.
                amt = (int)Math.Round(gameTime.ElapsedGameTime.TotalSeconds * 100.0f);
                // This converts round(elapsed * 100) seconds of remaining time per frame. At 60
                // fps that is round(1.67) = 2 seconds, worth 4 points. The cap rounds the
                // remainder up, so 0.4 s left still converts 1 second for 2 points, and the
                // resulting negative time is clamped after the branches.
                amt = Math.Min(amt, (int)Math.Ceiling(TimeRemaining.TotalSeconds));
                timeRemaining -= TimeSpan.FromSeconds(amt);
                // Two points per converted second, the same value as PointsPerSecond.
                GameState.Points += amt * 2;
            }
            else
            {
                // Subtracting the frame time can take the remaining time below zero. It is clamped
                // after the branches, so the TimeRemaining == TimeSpan.Zero test above matches on
                // the next frame.
                timeRemaining -= gameTime.ElapsedGameTime;
                Player.Update(gameTime);
                UpdateItems(gameTime);
                UpdatePlayerProjectiles(gameTime);
                UpdateEnemyProjectiles(gameTime);
                UpdateEffects(gameTime);

                // The player has fallen off the screen.
                if (Player.BoundingRectangle.Top >= Height * Tile.Height)
                    OnPlayerKilled(null);

                // Enemies update after the fall check. The boss and exit checks come last so they
                // see this frame's player position. The boss check fires on every frame the
                // player's right edge stays past boss.X, and boss.X > 0 skips it when the level
                // has no checkpoint.
                UpdateEnemies(gameTime);
                // if the player has reached the boss checkpoint
                if (Player.IsAlive && Player.BoundingRectangle.Right > boss.X && boss.X > 0)
                    OnBossReached(boss.X);
                // if the player has reached the exit
                if (Player.IsAlive && Player.BoundingRectangle.Center.X > exit.X)
                    OnExitReached();
            }
            // Clamp the time remaining to zero.
            if (timeRemaining < TimeSpan.Zero)
                timeRemaining = TimeSpan.Zero;
        }

        /// <summary>
        /// Animates each item and checks to see if the player is intersecting it.
        /// If the player is, we record that and collect the item.
        /// </summary>
        private void UpdateItems(GameTime gameTime)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                Item item = items[i];
                if (item.IsActive)
                {
                    item.Update(gameTime);
                    // Pickup tests the item's circle against the player's rectangle. Collected
                    // items stay in the list but inactive, so they are neither updated nor drawn
                    // again.
                    if (item.BoundingCircle.Intersects(Player.BoundingRectangle))
                    {
                        item.IsActive = false;
                        OnItemCollected(item, Player);
                    }
                }
            }
        }

        /// <summary>
        /// Animates each enemy projectile and checks to see if the player
        /// is colliding with it or a tile
        /// If it is, we destroy the projectile
        /// </summary>
        private void UpdateEnemyProjectiles(GameTime gameTime)
        {
            for (int i = 0; i < enemyProjectiles.Count; ++i)
            {
                Projectile projectile = enemyProjectiles[i];
                if (projectile.IsActive)
                {
                    projectile.Update(gameTime);
                    // A hit on the player is tested before tiles, so a projectile that hits the
                    // player is not tested against tiles this frame.
                    if (projectile.BoundingCircle.Intersects(Player.BoundingRectangle))
                    {
                        Player.InflictAttackDamage(projectile.Damage);
                        projectile.IsActive = false;
                        // Death Effects (AKA Projectiles exploding)
                        if (projectile.ImpactEffects != null)
                        {
                            // add the projectiles death effects
                            foreach (VisualEffectState node in projectile.ImpactEffects(projectile.Position))
                                CreateEffect(node, projectile.Position);
                        }
                    }
                    else if(projectile.CheckCollisions() != new Point(-1, -1))
                    {
                        // Death Effects (AKA Projectiles exploding)
                        if (projectile.ImpactEffects != null)
                        {
                            // add the projectiles death effects
                            foreach (VisualEffectState node in projectile.ImpactEffects(projectile.Position))
                                CreateEffect(node, projectile.Position);
                        }
                        projectile.IsActive = false;
                    }
                }
            }
        }

        /// <summary>
        /// Animates each player's projectile and checks to see if an enemy or a tile
        /// is colliding with it.
        /// If it is, we damage the target and destroy the projectile.
        /// </summary>
        private void UpdatePlayerProjectiles(GameTime gameTime)
        {
            for (int i = 0; i < playerProjectiles.Count; ++i)
            {
                Projectile projectile = playerProjectiles[i];
                if (projectile.IsActive)
                {
                    projectile.Update(gameTime);
                    // Enemies are tested first, and the tile test below runs in the same frame
                    // whether or not an enemy was hit.
                    Enemy enemy = CheckEnemyCollision(projectile.BoundingCircle, projectile.Damage);
                    if(enemy != null)
                    // Death Effects (AKA Projectiles exploding)
                    {
                        if (projectile.ImpactEffects != null)
                        {
                            // add the projectiles death effects
                            foreach (VisualEffectState node in projectile.ImpactEffects(projectile.Position))
                                CreateEffect(node, projectile.Position);
                        }
                        projectile.IsActive = false;
                    }
                    // CheckCollisions returns (-1, -1) when no tile was hit; otherwise the result
                    // is used directly as a grid index.
                    Point tileIndex = projectile.CheckCollisions();
                    if(tileIndex != new Point(-1, -1))
                    {
                        Tile tile = tiles[tileIndex.X, tileIndex.Y];
                        // Only Breakable tiles take damage, scaled by AttackPower as for enemies.
                        // Any other tile just stops the projectile.
                        if(tile.Collision == TileCollision.Breakable)
                            Tile.InflictDamage(projectile.Damage * (10 + GameState.AttackPower)/10, tileIndex.X, tileIndex.Y);
                        if (projectile.ImpactEffects != null)
                        {
                            // add the projectiles death effects
                            foreach (VisualEffectState node in projectile.ImpactEffects(projectile.Position))
                                CreateEffect(node, projectile.Position);
                        }
                        projectile.IsActive = false;
                    }
                }
            }
        }

        /// <summary>
        /// Animates each active visual effect.
        /// </summary>
        private void UpdateEffects(GameTime gameTime)
        {
            for (int i = 0; i < effects.Count; ++i)
            {
                VisualEffect effect = effects[i];
                if (effect.IsActive)
                    effect.Update(gameTime);
            }
        }

        /// <summary>
        /// Animates each Enemy and checks to see if the player
        /// is colliding with it.
        /// If it is, we damage the player.
        /// </summary>
        private void UpdateEnemies(GameTime gameTime)
        {
            
            for (int i = 0; i < enemies.Count; ++i)
            {
                Enemy enemy = enemies[i];
                // Off-screen enemies are neither updated nor able to touch the player, so they
                // hold still until the camera reaches them.
                if(enemy.IsOnScreen() && enemy.IsActive)
                {
                    enemy.Update(gameTime);
                    // This local list shadows the effects pool field; CreateEffect still draws
                    // from the pool.
                    List<VisualEffectState> effects = enemy.LivingEffects();
                    foreach (VisualEffectState state in effects)
                    {
                        CreateEffect(state, enemy.Position);
                    }
                    // Contact damage is applied on every frame the rectangles overlap.
                    if (enemy.CollisionBoundingRectangle.Intersects(Player.BoundingRectangle))
                        player.InflictCollisionDamage(enemy.CollisionDamage);
                }
            }
        }

        /// <summary>
        /// called when an item is collected and deactivates the item
        /// </summary>
        private void OnItemCollected(Item item, Player collectedBy)
        {
            item.IsActive = false;
            item.OnCollected(collectedBy);
        }

        /// <summary>
        /// Called when the player is killed.
        /// </summary>
        private void OnPlayerKilled(Enemy killedBy)
        {
            Player.OnKilled(killedBy);
        }

        /// <summary>
        /// Called when the player reaches the boss checkpoint.
        /// </summary>
        private void OnBossReached(int x)
        {
            Player.OnBossReached(x);
        }

        /// <summary>
        /// Called when the player reaches the level's exit.
        /// </summary>
        public void OnExitReached()
        {
            celebrateSound.Play();
            CreateEffect(VisualEffects.Celebrate, player.Position);
            Player.OnReachedExit();
            // Update stops calling this once reachedExit is set and switches to the time tally
            // from the next frame.
            reachedExit = true;
        }
        /// <summary>
        /// Called when the player's reserve lives have ran out and
        /// restarts the level
        /// </summary>
        public void StartNewLife()
        {
            Player.Reset(start);
        }
        #endregion

        #region Projectiles and VisualEffectss
        /// <summary>
        /// Fires a PlayerProjectile using the position of the player
        /// </summary>
        public void PlayerFire(ProjectileState state)
        {
            // i is the distance from the centre line in player heights, and j alternates the side:
            // -1 places the shot above, +1 below.
            int i = 0, j = 1;
            foreach (Projectile n in playerProjectiles)
            {
                // Invisible and therefore available to be fired
                if (!n.IsActive)
                {
                    // Shots fired come to 2 * ceil(NumberOfGuns / 2) - 1, so an even gun count
                    // fires the same as the odd count below it. With 1 or 2 guns there is one
                    // straight shot. With 3 or 4 there is a straight centre shot, one shot above
                    // at YSpeed -256 and one below at 256. With 5 or 6 there is the centre shot, a
                    // straight pair one player height out and an angled pair two heights out. Only
                    // the outermost pair is ever angled.
                    if (i != 0 && i + 1 == Math.Ceiling(GameState.NumberOfGuns / 2.0f) && j == -1)
                        state.YSpeed = -256;
                    else if(i != 0 && i + 1 == Math.Ceiling(GameState.NumberOfGuns / 2.0f) && j == 1)
                        state.YSpeed = 256;
                    else
                        state.YSpeed = 0;

                    n.Activate(state, Player.FiringPosition 
                            + new Vector2(0, j * i * Player.BoundingRectangle.Height));
                    if (j == 1)
                        i++;
                    j *= -1;
                    // This stops after the lower shot of the outermost pair. If the pool runs out
                    // of free projectiles first, fewer shots go out.
                    if (i == Math.Ceiling(GameState.NumberOfGuns / 2.0f) && j == -1)
                        return;
                }
            }
        }

        /// <summary>
        /// Fires two PlayerBeamProjectiles using the position of the player
        /// </summary>
        public void PlayerBeamFire()
        {
            // Two beams fire, half a player height above and below the beam firing point.
            Vector2 firingPosition = new Vector2(Player.BeamFiringPosition.X,
                            Player.BeamFiringPosition.Y - Player.BoundingRectangle.Height/2);
            Vector2 firingPosition2 = new Vector2(Player.BeamFiringPosition.X,
                            Player.BeamFiringPosition.Y + Player.BoundingRectangle.Height / 2);

            // The beam runs from the firing X to the right side of the title safe area in world
            // space (cameraPosition + TitleSafeArea.Right) and is 32 pixels high.
            VisualEffectState effect = new VisualEffectState(GraphicsHelper.Beam, 0.05f, 
                 new Rectangle((int)GameState.CurrentLevel.Player.BeamFiringPosition.X,
                (int)GameState.CurrentLevel.Player.BeamFiringPosition.Y, 
                (int)(cameraPosition + GameState.TitleSafeArea.Right - GameState.CurrentLevel.Player.BeamFiringPosition.X), 32), Vector2.Zero,
                 0, -1, new Vector2(250.0f, 0.0f));
            CreateEffect(effect, firingPosition);
            CreateEffect(effect, firingPosition2);
            // Hit boxes use the beam effect's size, placed at each firing position.
            Rectangle boundingRect = new Rectangle((int)firingPosition.X, (int)firingPosition.Y,
                effect.Rectangle.Width, effect.Rectangle.Height);

            Rectangle boundingRect2 = new Rectangle((int)firingPosition2.X, (int)firingPosition2.Y,
                effect.Rectangle.Width, effect.Rectangle.Height);
            // A copy, since a boss's death may clear the list (Boss0).
            foreach (Enemy n in enemies.ToArray())
            {
                if (boundingRect.Intersects(n.AttackBoundingRectangle) && n.IsActive)
                {
                    hitSound.Play();
                    // Beam damage divides before multiplying. AttackPower 0 to 9 gives 20, and 10
                    // to 19 gives 40. An enemy inside both beams is hit twice, and beams do not
                    // check IsOnScreen.
                    n.InflictDamage((GameState.AttackPower + 10)/10 * 20);
                }
                if (boundingRect2.Intersects(n.AttackBoundingRectangle) && n.IsActive)
                {
                    hitSound.Play();
                    n.InflictDamage((GameState.AttackPower + 10) / 10 * 20);
                }
            }
        }

        /// <summary>
        /// Creates a Bomb that inflicts damage to all enemies in the area
        /// </summary>
        /// <param name="position">
        /// The center of the explosion
        /// </param>
        public void PlayerBombFire(Vector2 position)
        {
            // A bomb deals a flat 100 damage to every active enemy whose attack rectangle meets a
            // 256-pixel radius, on screen or not. AttackPower does not scale it.
            Circle boundingCircle = new Circle(position, 256);
            foreach (Enemy n in enemies.ToArray())
            {
                if (n.IsActive && boundingCircle.Intersects(n.AttackBoundingRectangle))
                    n.InflictDamage(100);
            }
        }

        //Do not fire player bombs with level/game state, it will not work as desired
        public void EnemyBombFire(Vector2 position)
        {
            // Enemy bombs reach 128 pixels and deal 25 attack damage to the player.
            Circle bombBox = new Circle(position, 128);
            if (bombBox.Intersects(player.BoundingRectangle))
                player.InflictAttackDamage(25);
        }

        /// <summary>
        /// Fires an EnemyProjectile using the position of where an enemy collides with an
        /// obstacle
        /// </summary>
        public void EnemyFire(ProjectileState state, Vector2 position)
        {
            // Find the first invisible projectile in the enemy projectile list
            foreach (Projectile n in enemyProjectiles)
            {
                // Invisible and therefore available to be fired
                if (!n.IsActive)
                {
                    // The first free projectile is used; if none is free, the shot is dropped.
                    n.Activate(state, position);
                    return;
                }
            }
        }

        /// <summary>
        /// Fires a VisualEffect using the position of where the given effect state
        /// occurs.
        /// </summary>
        public void CreateEffect(VisualEffectState state, Vector2 position)
        {
            // The first inactive effect is reused; if all 50 are active, the effect is not shown.
            foreach (VisualEffect n in effects)
            {
                if (!n.IsActive)
                {
                    n.Activate(state, position);
                    return;
                }
            }
        }

        /// <summary>
        /// Creates a given item.
        /// </summary>
        public void CreateItem(Item item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Creates a given enemy.
        /// </summary>
        public void CreateEnemy(Enemy enemy)
        {
            enemies.Add(enemy);
        }

        #endregion

        #region Navigation and Collision Detection
        /// <summary>
        /// Enemies are considered dead once their health has 
        /// reached 0
        /// </summary>
        public void KillEnemy(Enemy enemy)
        {
            // A null enemy clears the whole list, which also makes allEnemiesDead true.
            if(enemy == null)
            {
                enemies.Clear();
                return;
            }
            enemies.Remove(enemy);
        }

        public bool allEnemiesDead()
        {
            // This is also true when the file placed no enemies at all.
            return enemies.Count == 0;
        }
        #endregion
        /// <summary>
        /// The X coordinate of the left side of the screen.
        /// </summary>
        public float CameraPosition
        {
            get { return cameraPosition; }
        }

        /// <summary>
        /// The X coordinate of the right side of the screen.
        /// </summary>
        public float VisibleEdge
        {
            get { return visibleEdge; }
        }

        /// <summary>
        /// True if the player has reached the level's exit.
        /// </summary>
        public bool ReachedExit
        {
            get { return reachedExit; }
        }

        /// <summary>
        /// The amount of time remaining before the player is defeated.
        /// </summary>
        public TimeSpan TimeRemaining
        {
            get { return timeRemaining; }
        }

        /// <summary>
        /// Draws the entire level, including tiles, background layers,
        /// enemies, projectiles, player, etc
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // return if the level has not loaded yet
            if (!isLoaded)
                return;
            // Draw background layers
            spriteBatch.Begin();
            // Layer 0,1,2,3 brought to the back and not scrolled with the camera
            for (int i = 0; i <= EntityLayer; ++i)
                layers[i].Draw(spriteBatch, cameraPosition);
            spriteBatch.End();
            // Calculate where the background is located
            Matrix cameraTransform = Matrix.CreateTranslation(-cameraPosition, 0, 0);
            // The world pass translates by -cameraPosition to turn world coordinates into screen
            // ones. With Deferred sorting, later draws cover earlier ones: tiles, items, player
            // shots, enemy shots, player, enemies, then effects.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend,
                transformMatrix: cameraTransform);
            // Draw tiles
            DrawTiles(gameTime, spriteBatch);
            // Draw items
            foreach (Item item in items) 
            {
                if (item.IsActive)
                    item.Draw(gameTime, spriteBatch);
            }
            // Draw every Player Projectiles
            foreach (Projectile projectile in playerProjectiles)
            {
                if (projectile.IsActive)
                    projectile.Draw(gameTime, spriteBatch);
            }
            // Draw every Enemy Projectiles
            foreach (Projectile projectile in enemyProjectiles)
            {
                if (projectile.IsActive)
                    projectile.Draw(gameTime, spriteBatch);
            }
            // Draw player
            Player.Draw(gameTime, spriteBatch);
            // Draw enemies
            foreach (Enemy enemy in enemies)
            {
                if (enemy.IsActive)
                    enemy.Draw(gameTime, spriteBatch);
            }
            // Draw every VisualEffects
            foreach (VisualEffect effect in effects)
            {
                if (effect.IsActive)
                    effect.Draw(gameTime, spriteBatch);
            }
            spriteBatch.End();

            // Layers above EntityLayer, the overlays, draw in front of everything from the world
            // pass.
            spriteBatch.Begin();
            for (int i = EntityLayer + 1; i < layers.Length; ++i)
                layers[i].Draw(spriteBatch, cameraPosition);
            spriteBatch.End();
            // The bonus overlay draws last, over all layers.
            DrawPointBoost(gameTime, spriteBatch);
        }

        void DrawPointBoost(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Points are awarded inside this draw pass, so the bonus accrues only while Draw is
            // being called.
            if (player.IsPointBoosting)
            {
                notesAnimationTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // While boosting, the timer rises and is capped at 0.15 s, three 0.05 s steps, so
                // the notes frame climbs from 0 to 3.
                notesAnimationTimer = MathHelper.Clamp(notesAnimationTimer, 0, 0.15f);
                spriteBatch.Begin();
                int note = (int)(notesAnimationTimer / 0.05f);
                spriteBatch.Draw(GraphicsHelper.Notes[note],
                        new Rectangle(0, 0,
                            spriteBatch.GraphicsDevice.Viewport.Width,
                            spriteBatch.GraphicsDevice.Viewport.Height), Color.White);

                // Notes[4] is the sheet revealed line by line. The earlier indices are the fade-in
                // frames.
                note = 4;
                writingAnimationTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Finished lines are drawn as one strip reaching from the right edge to 1 -
                // widths[currentLine - 1].
                if (currentLine > 0)
                {
                    spriteBatch.Draw(GraphicsHelper.Notes[note],
                        new Rectangle((int)(spriteBatch.GraphicsDevice.Viewport.Width * (1f - widths[currentLine - 1]))
                            , 0,
                        (int)(spriteBatch.GraphicsDevice.Viewport.Width * widths[currentLine - 1]),
                        spriteBatch.GraphicsDevice.Viewport.Height),
                        new Rectangle((int)(GraphicsHelper.Notes[note].Width * (1 - widths[currentLine - 1]))
                            , 0,
                        (int)(GraphicsHelper.Notes[note].Width * widths[currentLine - 1]),
                        GraphicsHelper.Notes[note].Height), Color.White);
                }

                float height = heights[currentLine] - offsets[currentLine];
                // Each line grows downward by 0.02 of the screen height every 0.25 s, which is
                // 0.08 per second, so taller lines take longer. Line 0 spans 0.52 - 0.45 = 0.07
                // and completes after 0.25 * 0.07 / 0.02 = 0.875 s. Line 15 spans 0.35 and takes
                // 4.375 s.
                float percComplete = (writingAnimationTimer / 0.25f) * 0.02f / height;
                // The source rectangle uses the same fractions of the texture as the destination
                // uses of the viewport, so the revealed part of the sheet lines up at any screen
                // size.
                Rectangle destinationRect = new Rectangle(
                        (int)(spriteBatch.GraphicsDevice.Viewport.Width * (1f - widths[currentLine])),
                        (int)(spriteBatch.GraphicsDevice.Viewport.Height * offsets[currentLine]),
                        (int)(spriteBatch.GraphicsDevice.Viewport.Width * (widths[currentLine] - (currentLine > 0 ? widths[currentLine - 1] : 0))),
                        (int)(height * spriteBatch.GraphicsDevice.Viewport.Height * percComplete));
                spriteBatch.Draw(GraphicsHelper.Notes[note],
                        destinationRect,
                            new Rectangle(
                                (int)(GraphicsHelper.Notes[note].Width * (1 - widths[currentLine])),
                                (int)(GraphicsHelper.Notes[note].Height * offsets[currentLine]),
                                (int)(GraphicsHelper.Notes[note].Width * (widths[currentLine] - (currentLine > 0 ? widths[currentLine - 1] : 0))),
                                (int)(height * GraphicsHelper.Notes[note].Height * percComplete)), Color.White);

                // The pencil jitters with a random walk of -2 to +2 pixels per frame, kept within
                // 9 pixels either way of the line's left edge plus 15.
                pencilOffset = MathHelper.Clamp(pencilOffset + GameState.Random.Next(-2, 3), -9, 9);
                spriteBatch.Draw(GraphicsHelper.Pencil,
                        new Vector2(destinationRect.Left + pencilOffset + 15,
                                destinationRect.Bottom - GraphicsHelper.Pencil.Height),
                            Color.White);
                // Each finished line scores 150 points. Finishing the last line scores 1500
                // instead and restarts at the first line, so a full sheet is worth 15 * 150 + 1500
                // = 3750 points.
                if (percComplete >= 1)
                {
                    currentLine++;
                    writingAnimationTimer = 0;
                    if (currentLine == heights.Length)
                    {
                        // Add 1500 points
                        GameState.Points += 1500;
                        currentLine = 0;
                    }
                    else
                    {
                        GameState.Points += 150;
                    }
                }
                spriteBatch.End();

            }
            else
            {
                // Leaving the boost drops the partly written line back to its top. Finished lines
                // and currentLine are kept.
                writingAnimationTimer = 0;
                notesAnimationTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                notesAnimationTimer = MathHelper.Clamp(notesAnimationTimer, 0, 0.2f);
                spriteBatch.Begin();
                // Here the index is one lower than while boosting, so the falling timer plays the
                // frames in reverse down to 0. Below 0.05 s the index is negative and nothing is
                // drawn.
                int note = (int)(notesAnimationTimer / 0.05f) - 1;
                if (note >= 0)
                    spriteBatch.Draw(GraphicsHelper.Notes[note],
                        new Rectangle(0, 0,
                            spriteBatch.GraphicsDevice.Viewport.Width,
                            spriteBatch.GraphicsDevice.Viewport.Height), Color.White);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Draws each tile.
        /// </summary>
        private void DrawTiles(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Calculate the visible range of tiles.
            int left = (int)Math.Floor((float)(cameraPosition / Tile.Width));
            // One extra column beyond the viewport's full tiles covers a partly visible tile at
            // the right edge. left needs no lower clamp because cameraPosition starts at 0 and
            // ScrollCamera clamps it from 0.
            int right = left + spriteBatch.GraphicsDevice.Viewport.Width / Tile.Width;
            right = Math.Min(right, Width - 1);

            // For each tile position
            for (int y = 0; y < Height; ++y)
            {
                for (int x = left; x <= right; ++x)
                {
                    // If there is a visible tile in that position
                    if(tiles[x, y].Animation != null)
                    {
                        Vector2 position = new Vector2(x, y) * Tile.Size;
                        tiles[x, y].Sprite.Draw(gameTime, spriteBatch, position, Vector2.Zero, SpriteEffects.None, Color.White, 0.0f, new Vector2(1.0f, 1.0f));
                    }
                }
            }
        }

        private void ScrollCamera(GameTime gameTime, Viewport viewport)
        {
            // This reads as: the player is dead, or a boss fight is on and the camera has already
            // reached the point where the player is no more than half its width plus one pixel
            // right of the safe area's left edge. In that case the camera holds until the player
            // moves on.
            if (!Player.IsAlive || Player.inBossFight
                && cameraPosition >= Player.Position.X - GameState.TitleSafeArea.Left 
                - Player.BoundingRectangle.Width / 2 - 1)
                return;
            float moveCam;
            // How much the camera should move this frame
            moveCam = (float)gameTime.ElapsedGameTime.TotalSeconds * GameState.MinSpeed;
            // The camera auto-scrolls at MinSpeed pixels per second and stops when the view's
            // right edge meets the level's end. For example, a 150-tile level with 32-pixel tiles
            // on an 800-pixel viewport stops at 4800 - 800 = 4000.
            float maxCam = Tile.Width * Width - viewport.Width;
            // Scroll the camera to the right using the min Speed
            cameraPosition = MathHelper.Clamp(
                cameraPosition + moveCam, 0.0f, maxCam);
            // visibleEdge changes only here, so it keeps its last value while scrolling is
            // skipped.
            visibleEdge = cameraPosition + viewport.Width;
        }
    }
}
