using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// How an AI steers its character (the spread-out action writes it): while the forward scale is
    /// above zero the character walks along its facing at its real speed times that scale
    /// (CharacterComponent.UpdateMovement); the other speeds and scales tell the animation how it
    /// moves.
    /// </summary>
    public class CharacterSteeringState
    {
        public float currentForwardSpeed;
        public float realForwardSpeed;
        public float realBackSpeed;
        public float realLeftSpeed;
        public float realRightSpeed;
        public float realSpeed;
        public float standingScale;
        public float fwdScale;
        public float sideScale;
        public float backScale;
        public float motionModelSpeed;
        public float randomFactorForSpread;
        public float wantedAngle;
        public Vector3 pushForcesForward;
        public Quaternion wantedRotation = Quaternion.Identity;
        public bool isDecelerating;
    }

    /// <summary>
    /// What the characters around one do to its motion: they push it off when they overlap it.
    /// </summary>
    public class CharacterSpeedControl
    {
        readonly CharacterComponent character;
        List<CharacterComponent> around;

        public CharacterSpeedControl(CharacterComponent character)
        {
            this.character = character;
        }

        /// <summary>
        /// The mean of the pushes of the characters on its level's grid that overlap this one (their
        /// hit boxes closer than their radii): each pushes it by one, straight away from itself. X is
        /// to the right, Y up or down the map (the world's Z). Zero when none overlaps it.
        /// </summary>
        public Vector2 averagePushForcesRightUpDown
        {
            get
            {
                GridComponent grid = character.grid;
                if (grid == null)
                    return Vector2.Zero;
                around?.Clear();
                grid.FindCharactersAround(character, character.GetRadius() + grid.BiggestHitBoxRadius, false, ref around);
                Vector2 sum = Vector2.Zero;
                int count = 0;
                foreach (CharacterComponent other in around)
                {
                    Vector2 away = new Vector2(character.Position.X - other.Position.X, character.Position.Z - other.Position.Z);
                    float reach = character.GetRadius() + other.GetRadius();
                    if (away.IsZero || away.Length >= reach)
                        continue;
                    sum += away.Normalized;
                    count++;
                }
                return count == 0 ? sum : sum / count;
            }
        }
    }

    /// <summary>
    /// Turns the AI's wanted directions into the motion of the character's animation.
    /// </summary>
    public static class AnimationSpeedControl
    {
        /// <summary>
        /// The rotation that faces the character along wantedDir, given as the AI gives it (X to the
        /// right, Y up or down the map), laid on the movement plane (the ground, X and Z). With no
        /// wanted direction it keeps facing currentDir (a world direction).
        /// </summary>
        public static Quaternion changeSpeedAccordingToMovementPlane(Vector3 currentDir, Vector3 wantedDir)
        {
            Vector3 onGround = new Vector3(wantedDir.X, 0f, wantedDir.Y);
            if (onGround.IsZero)
                onGround = new Vector3(currentDir.X, 0f, currentDir.Z);
            return onGround.IsZero ? Quaternion.Identity : Quaternion.LookAt(onGround.Normalized);
        }
    }
}
