/*
 * Runs the upgrade shop screen: a scrolling list of upgrades for sale plus a final Continue row,
 * with point spending, upgrade chains and modal prompts. LoadContent rebuilds two static lists,
 * the upgrades on sale and the later levels held back. Purchase and Load's replay both move a
 * successor from the held-back list into the sale list, at the slot where its predecessor sat.
 * While a confirmation, notice or welcome prompt is open, Update only rebinds InputHelper
 * callbacks; otherwise GetInput turns held keys and the stick into one-step moves with a repeat
 * delay and binds the trigger, Start and A actions. Draw paints the list and detail panel through
 * DrawStore, then overlays whichever prompts are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BorderWars.Upgrades
{
    class UpgradeStore
    {
        /// <summary>
        /// Marks the end of an upgrade chain: an upgrade whose NextLevel equals this null Type has
        /// no successor to unlock.
        /// </summary>
        public const Type NoUpgrade = null;

        /// <summary>
        /// Seconds a direction has to stay held before GetInput repeats the move; the trace is in
        /// GetInput.
        /// </summary>
        const float maxInputDelay = 0.3f;

        /// <summary>
        /// Static, so every UpgradeStore instance shares these lists, and LoadContent replaces both
        /// on each Reset. The order of the sale list is the display order, and position matters
        /// because a successor is inserted at its predecessor's index.
        /// </summary>
        static List<Upgrade> upgradesAvailable;
        /// <summary>
        /// Held-back higher levels; an entry leaves this list only when it is found by type as the
        /// NextLevel of a purchased upgrade.
        /// </summary>
        static List<Upgrade> upgradesNotAvailable;

        SoundEffect menuSound;

        Texture2D background, border, stamp;

        /// <summary>
        /// Selected row, kept in 0..upgradesAvailable.Count; the value Count selects the Continue
        /// row after the last upgrade. With 14 upgrades on sale, 0..13 are upgrades and 14 is
        /// Continue.
        /// </summary>
        int index;
        /// <summary>
        /// Prompt flags. Update checks them in the order confirmation, dialogue, failure, welcome,
        /// and the first one set takes the input; Draw overlays every one that is set.
        /// </summary>
        bool inConfirmation, inDialogue, inFailure, inWelcome;

        /// <summary>
        /// One-call move requests set by GetInput and cleared by Update right after it shifts
        /// index.
        /// </summary>
        bool movingDown, movingUp;
        /// <summary>
        /// Seconds each direction has been held since its last move; zero means the next held call
        /// moves at once.
        /// </summary>
        float upDelay, downDelay;

        public UpgradeStore()
        {
            Reset();
        }

        /// <summary>
        /// Restores the opening state: fresh lists, an empty purchase record in GameState and the
        /// welcome prompt. index and the other prompt flags keep their values.
        /// </summary>
        public void Reset()
        {
            LoadContent();
            inWelcome = true;
        }

        /// <summary>
        /// Builds both static lists from new instances and replaces GameState.UpgradesPurchased
        /// with an empty list, so earlier purchases are dropped unless Load restores them. It also
        /// reloads the menu sound and textures through the shared content manager on every call.
        /// </summary>
        public void LoadContent()
        {
            upgradesNotAvailable = new List<Upgrade>();
            upgradesAvailable = new List<Upgrade>();

            upgradesAvailable.Add(new Attack1Upgrade());
            upgradesAvailable.Add(new Defense1Upgrade());
            upgradesAvailable.Add(new Collision1Upgrade());
            upgradesAvailable.Add(new Agility1Upgrade());

            upgradesAvailable.Add(new TriplegunUpgrade());
            upgradesAvailable.Add(new FireRate1Upgrade());
            upgradesAvailable.Add(new BeamweaponUpgrade());
            upgradesAvailable.Add(new ShieldUpgrade());
            upgradesAvailable.Add(new MissileUpgrade());
            upgradesAvailable.Add(new BombUpgrade());
            upgradesAvailable.Add(new BoostUpgrade());

            upgradesAvailable.Add(new HealthsmallUpgrade());
            upgradesAvailable.Add(new HealthlargeUpgrade());
            upgradesAvailable.Add(new LifeUpgrade());

            upgradesNotAvailable.Add(new Attack2Upgrade());
            upgradesNotAvailable.Add(new Attack3Upgrade());
            upgradesNotAvailable.Add(new Defense2Upgrade());
            upgradesNotAvailable.Add(new Defense3Upgrade());
            upgradesNotAvailable.Add(new Agility2Upgrade());
            upgradesNotAvailable.Add(new Agility3Upgrade());
            upgradesNotAvailable.Add(new Agility4Upgrade());
            
            upgradesNotAvailable.Add(new FivegunUpgrade());
            upgradesNotAvailable.Add(new FireRate2Upgrade());
            upgradesNotAvailable.Add(new BeamFireRate1Upgrade());
            upgradesNotAvailable.Add(new BeamFireRate2Upgrade());
            
            upgradesNotAvailable.Add(new Collision2Upgrade());
            upgradesNotAvailable.Add(new Collision3Upgrade());
            upgradesNotAvailable.Add(new Collision4Upgrade());
            
            GameState.UpgradesPurchased = new List<Upgrade>();
            menuSound = GameState.Content.Load<SoundEffect>("Sounds/menu");
            background = GameState.Content.Load<Texture2D>("Backgrounds/looseLeaf");
            border = GameState.Content.Load<Texture2D>("Sprites/Upgrades/store_bg");
            stamp = GameState.Content.Load<Texture2D>("Sprites/Upgrades/stamp");
        }

        public void Load(List<Upgrade> upgradesPurchased, bool welcome)
        {
            // Reset has to come first. It rebuilds the sale list that the replay edits and clears
            // GameState.UpgradesPurchased. The assignment below then puts the caller's list object
            // itself in its place, so later purchases append to that same list.
            Reset();

            // copy passed upgrades to the game state list
            GameState.UpgradesPurchased = upgradesPurchased;

            // replay each purchase against the available list
            for (int i = 0; i < upgradesPurchased.Count; i++)
            {
                // IndexOf matches through Upgrade's equality against the fresh instances
                // LoadContent made. A purchase with no match gets -1 and is skipped, leaving both
                // lists unchanged.
                int indexAvailable = upgradesAvailable.IndexOf(upgradesPurchased[i]);
                if (indexAvailable >= 0) // the upgrade was purchased and is available
                {
                    Type next = upgradesPurchased[i].NextLevel;
                    if (next != NoUpgrade)
                    {
                        // add the next upgrade in the chain
                        for (int j = 0; j < upgradesNotAvailable.Count; j++)
                        {
                            Upgrade test = upgradesNotAvailable[j];
                            // The comparison is on exact runtime type, so only an instance of
                            // precisely the NextLevel type qualifies.
                            if (test.GetType() == next)
                            {
                                // Inserting at the predecessor's index puts the successor in its
                                // slot and pushes the purchased upgrade one place down. Example:
                                // with the purchase at index 2, the successor becomes index 2 and
                                // the purchase moves to 3, the slot the OneTimeOnly check reads.
                                upgradesAvailable.Insert(indexAvailable, test);
                                upgradesNotAvailable.RemoveAt(j);
                                break;
                            }
                        }

                        // remove this upgrade if it is one time only
                        if (upgradesAvailable[indexAvailable + 1].OneTimeOnly)
                        {
                            upgradesAvailable.RemoveAt(indexAvailable + 1);
                            i--;
                        }
                    }
                    else if (upgradesPurchased[i].OneTimeOnly)
                    {
                        // remove the upgrade if it is one time only
                        upgradesAvailable.RemoveAt(indexAvailable);
                        i--;
                    }
                }
            }

            // Set last because Reset above always turns the welcome prompt on.
            inWelcome = welcome;
        }

        /// <summary>
        /// Buys the upgrade at index, which has to be below upgradesAvailable.Count because the
        /// Continue row has no upgrade. The A callback only opens the confirmation that leads here
        /// under that condition. Nothing changes unless SpendPoints accepts the price.
        /// </summary>
        private void Purchase(int index)
        {
            Upgrade selection = upgradesAvailable[index];

            // can the usert afford the upgrade?
            if (GameState.SpendPoints(selection.Price))
            {
                // test if inventory is full if upgrade requires it
                bool success = selection.DoUpgrade();
                // A false DoUpgrade means the upgrade was refused; the notice Draw shows for
                // inDialogue says the player already has the maximum allowed. The price is added
                // back to GameState.Points.
                if (!success)
                {
                    // put the points back
                    GameState.Points += selection.Price;
                    inDialogue = true;
                    SoundHelper.MenuFail.Play();
                    return;
                }

                // copy purchased upgrade
                GameState.UpgradesPurchased.Add(upgradesAvailable[index]);
                // The purchase is recorded before the chain edit below, while
                // upgradesAvailable[index] is still the selection, and Load replays this list in
                // the same order.
                SoundHelper.MenuSelect.Play();
                // Same chain step as in Load: the successor takes this index and the bought
                // upgrade shifts to index + 1. There it is removed if OneTimeOnly, and otherwise
                // it stays on sale below its successor.
                Type next = selection.NextLevel;
                if (next != NoUpgrade)
                {
                    // add the next upgrade in the chain
                    for (int j = 0; j < upgradesNotAvailable.Count; j++)
                    {
                        Upgrade test = upgradesNotAvailable[j];
                        if (test.GetType() == next)
                        {
                            upgradesAvailable.Insert(index, test);
                            upgradesNotAvailable.RemoveAt(j);
                            break;
                        }
                    }

                    // remove this upgrade if it is one time only
                    if (upgradesAvailable[index + 1].OneTimeOnly)
                    {
                        // index itself does not change, so after the removal the newly unlocked
                        // successor is the selected row.
                        upgradesAvailable.RemoveAt(index + 1);
                    }
                }
                else
                {
                    // remove the upgrade if it is one time only
                    if (selection.OneTimeOnly)
                        upgradesAvailable.RemoveAt(index);
                }
            }
            else
            {
                // could not buy
                inFailure = true;
                // inFailure shows the out-of-points notice until A is pressed.
                SoundHelper.MenuFail.Play();
            }
            
        }

        /// <summary>
        /// Before navigation, an open prompt rebinds InputHelper callbacks and returns. Clearing
        /// both trigger callbacks drops the top and bottom jumps that GetInput bound. With no
        /// prompt open, GetInput refreshes the bindings and move requests, and at most one step is
        /// applied per call.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (inConfirmation)
            {
                InputHelper.OnLeftTriggerPressed = null;
                InputHelper.OnRightTriggerPressed = null;
                // The flag is cleared before Purchase so that a failure inside Purchase can raise
                // its own notice on the same press; that notice is handled from the next call.
                InputHelper.OnAButtonPressed = () =>
                    {
                        inConfirmation = false;
                        Purchase(index);
                    };
                InputHelper.OnBButtonPressed = () =>
                    {
                        inConfirmation = false;
                    };
                return;
            }
            else if (inDialogue)
            {
                InputHelper.OnLeftTriggerPressed = null;
                InputHelper.OnRightTriggerPressed = null;
                InputHelper.OnAButtonPressed = () =>
                {
                    inDialogue = false;
                };
                return;
            }
            else if (inFailure)
            {
                InputHelper.OnLeftTriggerPressed = null;
                InputHelper.OnRightTriggerPressed = null;
                InputHelper.OnAButtonPressed = () =>
                {
                    inFailure = false;
                };
                return;
            }
            else if (inWelcome)
            {
                InputHelper.OnLeftTriggerPressed = null;
                InputHelper.OnRightTriggerPressed = null;
                InputHelper.OnAButtonPressed = () =>
                {
                    inWelcome = false;
                };
                return;
            }

            GetInput(gameTime);

            if (movingDown)
            {
                // The upper clamp is Count, not Count - 1, so moving down can reach the Continue
                // row and stays there on further presses.
                index = (int)MathHelper.Clamp(index + 1, 0, upgradesAvailable.Count);
                menuSound.Play();
                movingDown = false;
                return;
            }

            if (movingUp)
            {
                // Clamped at 0, so moving up from the first row leaves index unchanged.
                index = (int)MathHelper.Clamp(index - 1, 0, upgradesAvailable.Count);
                menuSound.Play();
                movingUp = false;
                return;
            }
        }

        /// <summary>
        /// Samples the active controller and keyboard and turns a held direction into one-call move
        /// requests with auto-repeat. Up and down are evaluated independently, so both can be
        /// requested in the same call; Update then applies down and returns.
        /// </summary>
        private void GetInput(GameTime gameTime)
        {
            GamePadState gamepad = GamePad.GetState(GameState.ActiveController);
            KeyboardState keyboard = Keyboard.GetState();

            if (gamepad.ThumbSticks.Left.Y > 0.5 ||
                gamepad.IsButtonDown(Buttons.DPadUp) ||
                keyboard.IsKeyDown(Keys.Up) ||
                keyboard.IsKeyDown(Keys.W) ||
                false)
            {
                // Hold-to-repeat: the first held call moves and starts the timer, later calls only
                // add elapsed time, and once the timer reaches maxInputDelay it returns to zero so
                // the next call moves again. At 60 calls a second (about 0.0167 s each), a held
                // key moves once and then roughly every 19 calls.
                if (upDelay == 0)
                {
                    movingUp = true;
                    upDelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    movingUp = false;
                    upDelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (upDelay >= maxInputDelay)
                    {
                        upDelay = 0;
                    }
                }
            }
            else if (gamepad.ThumbSticks.Left.Y < 0.5 ||
                gamepad.IsButtonUp(Buttons.DPadUp) ||
                keyboard.IsKeyUp(Keys.Up) ||
                keyboard.IsKeyUp(Keys.W) ||
                false)
            {
                // Reached when up is not held; resetting the timer makes a fresh press move on its
                // first call.
                movingUp = false;
                upDelay = 0;
            }

            if (gamepad.ThumbSticks.Left.Y < -0.5 ||
                gamepad.IsButtonDown(Buttons.DPadDown) ||
                keyboard.IsKeyDown(Keys.Down) ||
                keyboard.IsKeyDown(Keys.S) ||
                false)
            {
                // Same repeat timing as up, tracked separately in downDelay.
                if (downDelay == 0)
                {
                    movingDown = true;
                    downDelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    movingDown = false;
                    downDelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (downDelay >= maxInputDelay)
                    {
                        downDelay = 0;
                    }
                }
            }
            else if (gamepad.ThumbSticks.Left.Y > -0.5 ||
                gamepad.IsButtonUp(Buttons.DPadDown) ||
                keyboard.IsKeyUp(Keys.Down) ||
                keyboard.IsKeyUp(Keys.S) ||
                false)
            {
                movingDown = false;
                downDelay = 0;
            }

            // These bindings are reassigned on every call without a prompt, replacing whatever a
            // prompt state bound. The left trigger jumps to the first upgrade and the right
            // trigger to the Continue row.
            InputHelper.OnLeftTriggerPressed = () =>
                {
                    index = 0;
                };
            InputHelper.OnRightTriggerPressed = () =>
                {
                    index = upgradesAvailable.Count;
                };
            // Start leaves for the Ship Builder from any row, resetting index so the next visit
            // opens at the top.
            InputHelper.OnStartButtonPressed = () =>
                {
                    index = 0;
                    GameState.CurrentScreen = GameState.Screens.ShipBuilder;
                };
            // On an upgrade row, A opens the confirmation, which Update handles from the next
            // call; on the Continue row it leaves like Start.
            InputHelper.OnAButtonPressed = () =>
                {
                    if (index < upgradesAvailable.Count)
                    {
                        inConfirmation = true;
                    }
                    else
                    {
                        index = 0;
                        GameState.CurrentScreen = GameState.Screens.ShipBuilder;
                    }
                };
        }

        /// <summary>
        /// Draws the store first, then a dialogue for each prompt flag that is set, in the order
        /// confirmation, dialogue, welcome, failure, so a later one lands on top.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            DrawStore(spriteBatch);

            if (inConfirmation)
            {
                GraphicsHelper.DrawYesNoDialogue(
                    spriteBatch,
                    GraphicsHelper.GetTextureString("Are you sure you want to purchase this upgrade?"),
                    "Purchase",
                    "Cancel", 0.4f);
            }

            if (inDialogue)
            {
                GraphicsHelper.DrawInfoDialogue(gameTime, spriteBatch,
                    GraphicsHelper.GetTextureString("You can't purchase this upgrade right now. You already have the maximum allowed."), 0.3f);
            }

            if (inWelcome)
            {
                GraphicsHelper.DrawInfoDialogue(gameTime, spriteBatch,
                    GraphicsHelper.GetTextureString(
                    "Welcome to the Upgrade Store! Here you can use the points you earn in each level to purchase upgrades for your ship. Most upgrades also unlock new patterns for the Ship Builder. Spend wisely!"),
                    0.23f);
            }

            if (inFailure)
            {
                GraphicsHelper.DrawInfoDialogue(gameTime, spriteBatch,
                    GraphicsHelper.GetTextureString(
                    "You can't purchase this upgrade right now because you're out of points. Go kill some things and try again."), 0.3f);
            }
        }

        /// <summary>
        /// Lays out, inside the title-safe area, a border panel, a scrolling list of up to nine
        /// rows around index that shrink and move left with distance from the selection, and the
        /// selected upgrade's price, icon, description and pattern note unless Continue is
        /// selected.
        /// </summary>
        private void DrawStore(SpriteBatch spriteBatch)
        {
            // draw background
            spriteBatch.Draw(
                background,
                new Rectangle(0, 0, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height),
                Color.White);

            // Estimated list height: the selected row at scale 0.5 plus two rows at each of 0.42,
            // 0.34, 0.26 and 0.18, the scales of rows one to four steps away. Every row is spaced
            // at 1.2 times its height, hence 2 × 1.2 = 2.4.
            int yOffsetDescription = (int)(2.4f * (GraphicsHelper.MeasureString("A", 0.18F).Height +
                GraphicsHelper.MeasureString("A", 0.26F).Height + GraphicsHelper.MeasureString("A", 0.34F).Height +
                GraphicsHelper.MeasureString("A", 0.42F).Height) + 1.2f * GraphicsHelper.MeasureString("A", 0.50F).Height);
            // The icon side and the description width are both tied to that height, at 80 percent
            // of it.
            int xOffset = (int)(0.8f * yOffsetDescription);
            // Height of one line at 0.35, the price text's scale; it drops the icon below the
            // price and extends the border.
            int yOffset = GraphicsHelper.MeasureString("A", 0.35F).Height;

            float x, y;
            Color color = Color.Black;
            {
                Rectangle area = GameState.TitleSafeArea;
                // The starting y centres the estimated list height on the safe area's centre and
                // then moves it 50 pixels down.
                y = (area.Center.Y - yOffsetDescription / 2) + 50;
            }

            spriteBatch.Draw(
                border,
                new Rectangle((int)(GameState.TitleSafeArea.Center.X * 0.26f),
                    (int)(GameState.TitleSafeArea.Center.Y * 0.65f), (int)(GameState.TitleSafeArea.Width / 1.5f),
                    yOffsetDescription + yOffset),
                Color.Black);

            // Window from index - 4 to index + 4. Near the top, the lower clamp allows negative i,
            // so spacer rows fill the gap and the selected row keeps its height on screen. The
            // upper clamp stops at Count, the Continue row. Example: index 1 with at least five
            // upgrades gives i from -3 to 5, three spacers then upgrades 0 to 5.
            for (int i = (int)MathHelper.Clamp(index - 4, -4, upgradesAvailable.Count);
                i <= (int)MathHelper.Clamp(index + 4, 0, upgradesAvailable.Count);
                i++)
            {
                float offsetDist = Math.Abs(index - i);
                // Scale drops by 0.08 per row of distance, from 0.5 at the selection to 0.18 four
                // rows away. Green falls by 0.25 per row from 0.8, for example 0.3 two rows away.
                float scale = 0.5f - (offsetDist) * 0.08f;
                color = new Color(0, (0.8f - offsetDist / 4), 1);

                // Rows fan out: each step nearer the selection shifts a row right by a fortieth of
                // the safe width. Example: a 1200-pixel width puts the selection 120 pixels right
                // of rows four away.
                x = (int)(0.75f * GameState.TitleSafeArea.Center.X +
                    (4 - offsetDist) * GameState.TitleSafeArea.Width / 40f);

                if (i < 0)
                {
                    // Spacer for i below zero: y advances by one blank line at this row's scale
                    // and nothing is drawn.
                    y += GraphicsHelper.MeasureString(" ", scale).Height * 1.2f;
                }
                else if (i < upgradesAvailable.Count)
                {
                    Upgrade upgrade = upgradesAvailable[(int)i];
                    if (i == index)
                    {
                        // The selected row gets full cyan and an unscaled stamp 40 pixels left of
                        // its text, centred vertically on the title height.
                        color = new Color(0, 1f, 1f);
                        float heightTitle = GraphicsHelper.MeasureString(upgrade.Name, scale).Height;
                        float heightDesc = GraphicsHelper.MeasureString(upgrade.Description, scale / 2).Height;

                        GraphicsHelper.DrawTextureString(spriteBatch, upgrade.DisplayName,
                            new Vector2(x, y),
                            color, scale, true);

                        if (upgrade.Pattern != null)
                        {
                            spriteBatch.Draw(stamp, new Vector2(x - 40, y + heightTitle / 2 - stamp.Height / 2f), Color.White);
                        }

                        y += heightTitle * 1.2f;
                    }
                    else
                    {
                        GraphicsHelper.DrawTextureString(spriteBatch, upgradesAvailable[(int)i].DisplayName,
                            new Vector2(x, y),
                            color, scale, true);

                        // Other rows scale the stamp by scale + 0.2 and place it 1.2 stamp widths
                        // at that size left of the text.
                        if (upgrade.Pattern != null)
                        {
                            spriteBatch.Draw(stamp,
                                new Vector2(x - 1.2f * stamp.Width * (scale + 0.2f), y + GraphicsHelper.MeasureString("", scale).Height / 2f - (scale + 0.2f) * stamp.Height / 2),
                                null,
                                Color.White,
                                0,
                                Vector2.Zero,
                                scale + 0.2f,
                                SpriteEffects.None,
                                0);
                        }

                        // y advances by 1.2 times the height of this upgrade's description
                        // measured at the row's scale.
                        y += 1.2f * GraphicsHelper.MeasureString(upgradesAvailable[(int)i].Description, scale).Height;
                    }
                }
                else // exit option
                {
                    // Reached only when i equals Count, because the loop stops there; this row is
                    // drawn with DrawString, not DrawTextureString.
                    GraphicsHelper.DrawString(spriteBatch, "Continue...",
                        new Vector2(x, y),
                        color, scale, true);
                }
            }

            // The detail panel needs a real upgrade, so it is skipped while Continue (index ==
            // Count) is selected.
            if (index != upgradesAvailable.Count) // draw info
            {
                // The price is right-justified in a 250-pixel box at the safe area's left edge,
                // level with the top of the border.
                GraphicsHelper.DrawTextureString(
                    spriteBatch,
                    upgradesAvailable[index].DisplayPrice,
                    new Rectangle(GameState.TitleSafeArea.Left, (int)(GameState.TitleSafeArea.Center.Y * 0.65f),
                        250, GraphicsHelper.MeasureString("", 0.35f).Height),
                    Color.Green,
                    0.35f,
                    true,
                    GraphicsHelper.Justification.Right);

                // Square icon, xOffset on each side, placed just below the price line.
                spriteBatch.Draw(
                    upgradesAvailable[index].Icon,
                    new Rectangle(GameState.TitleSafeArea.Center.X / 4,
                        (int)(GameState.TitleSafeArea.Center.Y * 0.65f + yOffset),
                        xOffset,
                        xOffset),
                    Color.Black);

                // Description box below the icon area, xOffset wide and an eighth of the list
                // height tall, at scale 0.25.
                GraphicsHelper.DrawTextureString(
                    spriteBatch,
                    upgradesAvailable[index].DisplayDescription,
                    new Rectangle((int)(GameState.TitleSafeArea.Center.X * 0.21f),
                        GameState.TitleSafeArea.Center.Y + xOffset / 2 + 40, xOffset,
                        yOffsetDescription / 8),
                    Color.Black,
                    0.25f, true);

                // Pattern note in the bottom-right corner, with the stamp placed left of the text
                // at 1.1 times its measured width.
                if (upgradesAvailable[index].Pattern != null)
                {
                    GraphicsHelper.DrawTextureString(
                        spriteBatch,
                        GraphicsHelper.GetTextureString("Unlocks New Pattern"),
                        new Rectangle(GameState.TitleSafeArea.Center.X, GameState.TitleSafeArea.Bottom - 75, GameState.TitleSafeArea.Right - GameState.TitleSafeArea.Center.X, 75),
                        Color.Black,
                        0.25f,
                        false,
                        GraphicsHelper.Justification.Right);
                    spriteBatch.Draw(stamp, new Vector2(GameState.TitleSafeArea.Right - GraphicsHelper.MeasureString("Unlocks New Pattern", 0.25f).Width * 1.1f, GameState.TitleSafeArea.Bottom - 75), Color.White);
                }
            }
        }

        /// <summary>
        /// Draws a yes/no purchase prompt labelled Purchase and Cancel at scale 0.4, through the
        /// same helper Draw uses for the confirmation state.
        /// </summary>
        private void DrawConfirmation(SpriteBatch spriteBatch)
        {
            Rectangle area = GameState.TitleSafeArea;
            Vector2 center = new Vector2(area.X + area.Width / 2f, area.Y + area.Height / 2f);
            GraphicsHelper.DrawYesNoDialogue(
                spriteBatch,
                GraphicsHelper.GetTextureString("Are you sure you want to purchase that upgrade?"),
                "Purchase",
                "Cancel", 0.4f);
        }

        /// <summary>
        /// Draws an inventory-full notice with a Continue label, through the DrawInfoDialogue
        /// overload that takes a button label.
        /// </summary>
        private void DrawDialogue(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Rectangle area = GameState.TitleSafeArea;
            Vector2 center = new Vector2(area.X + area.Width / 2f, area.Y + area.Height / 2f);
            GraphicsHelper.DrawInfoDialogue(
                gameTime,
                spriteBatch,
                GraphicsHelper.GetTextureString("That upgrade can't be purchased right now because your inventory is full."),
                "Continue", 0.3f);
        }
    }
}
