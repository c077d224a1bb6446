/*
 * Gathers fixed gameplay tuning values in one place: timer delays, the player's starting health,
 * lives, level and item caps, hitbox and sprite sizes, speed bounds, and a ladder of point awards.
 */
using Microsoft.Xna.Framework;

namespace BorderWars
{
    class Constants
    {
        public const float FiringDelay = .2f;
        public const float BeamDelay = 3f;
        public const float DeathDelay = 2f;
        public const int StartingHP = 100;
        public const int MaxBombs = 3;
        public const int MaxMissiles = 6;
        public const int MaxBoosts = 3;

        public const int StartingLives = 5;
        public const int StartingLevel = 0;

        public const int HitboxHeight = 16;
        public const int HitboxWidth = 32;
        public const int PlayerSize = 64;

        public const float StartingMaxSpeed = 300f;
        public const float CruisingSpeed = 250f;
        public const float StartingMinSpeed = 100f;

        //Points
        public const int VeryLowPoints = 10;
        public const int LowPoints = 25;
        public const int LowMediumPoints = 35;
        public const int MediumPoints = 50;
        public const int MediumHighPoints = 65;
        public const int HighPoints = 100;
        public const int VeryHighPoints = 150;
        /// <summary>
        /// Point tiers rise from 10 to 150, and the boss award sits far above them at 3000.
        /// </summary>
        public const int BossPoints = 3000;
    }
}
