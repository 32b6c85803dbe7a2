/*
 * Event data holding the player's and enemy's progress ratios and the obstacles' ratios, each
 * fixed once the constructor sets it.
 */
using System;

namespace Game
{
    public class CharacterPathProgressionEventArgs : EventArgs
    {
        public readonly float PlayerProgressRatio;
        public readonly float EnemyProgressRatio;
        /// <summary>
        /// The constructor keeps the caller's array itself, so its elements can still change after
        /// construction.
        /// </summary>
        public readonly float[] ObstacleRatios;

        public CharacterPathProgressionEventArgs(float playerProgressRatio, float enemyProgressRatio, float[] obstacleRatios)
        {
            PlayerProgressRatio = playerProgressRatio;
            EnemyProgressRatio = enemyProgressRatio;
            ObstacleRatios = obstacleRatios;
        }
    }
}
