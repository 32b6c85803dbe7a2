using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Walks a path from its end. The last entry is the current step and the one before it is the
    /// next. It writes the vector from the character to the next step under NextDestination, and
    /// consumes steps by removing the last entry.
    /// </summary>
    [SequenceBlockAttribute("NextPathStep", "Behaviour Tree/Actions/Movement")]
    class BT_Action_PathPickNextStep : BT_ActionBlock
    {
        /// <summary>
        /// The debug panel shows the step counter and the character's name. keyDebug is set only in
        /// Init, and only when the path key is defined.
        /// </summary>
        protected override void showDebugSet(bool value)
        {
            bShowDebug = value;
            if (value == true)
            {
                if (debugComp == null)
                {
                    debugComp = charComp.GameObject.AddComponent<Game.BT_Debug>();
                }

                debugComp.AddDebugElement(keyDebug);
                debugComp.AddDebugElement(charComp.GameObject.Name);
            }
            else
            {
                if (debugComp != null)
                {
                    debugComp.RemoveDebugElement(keyDebug);
                    debugComp.RemoveDebugElement(charComp.GameObject.Name);
                }
            }
        }
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys Path { set { pathKey = value; } }
        Game.BlackBoardComponent.Keys pathKey;

        string keyDebug;

        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys NextDestination { set { destinationKey = value; } }
        Game.BlackBoardComponent.Keys destinationKey;
        [BlockPropertyAttribute]
        public float DistMaxFromPath { set { distMaxFromPath = value; } }
        float distMaxFromPath;

        [BlockPropertyAttribute]
        public float ArrivedIfCloserThan { set { arrivedIfCloserThan = value; arrivedIfCloserThan2 = value * 2.0f; } }
        float arrivedIfCloserThan;

        float arrivedIfCloserThan2;

        Game.CharacterComponent charComp;

        Game.BT_Debug debugComp;

        //  IBlackBoard_Assosciated variables
        Game.BlackBoardComponent BB;
        NavQueryComponent navQ;

        public BT_Action_PathPickNextStep()
            : base()
        {
            pathKey = Game.BlackBoardComponent.Keys.None;
            destinationKey = Game.BlackBoardComponent.Keys.None;
            distMaxFromPath = 0.0f;
            arrivedIfCloserThan = 0.0f;
        }

        public override void Init(IScriptContext context)
        {
            if (pathKey == Game.BlackBoardComponent.Keys.None)
            {
                Ixtarex.Log.Error("Path Not Defined!");
            }
            else
            {
                keyDebug = "Steps : " + pathKey.ToString();
            }

            if (destinationKey == Game.BlackBoardComponent.Keys.None)
            {
                Ixtarex.Log.Error("destinationKey Not Defined!");
            }

            BB = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.BlackBoardComponent).Name) as Game.BlackBoardComponent);
            charComp = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.CharacterComponent).Name) as Game.CharacterComponent);

            navQ = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponent<NavQueryComponent>();
            if (navQ == null)
            {
                Ixtarex.Log.Error("BT_Action_PathPickNextStep: Requires NavQueryComponent to exist!");
            }
        }

        public void StandaloneInit(GameObject gameObject, Game.BlackBoardComponent.Keys path, Game.BlackBoardComponent.Keys nextDestination, float arrivedIfCloserThan, float distMaxFromPath)
        {
            pathKey = path;
            destinationKey = nextDestination;
            this.arrivedIfCloserThan = arrivedIfCloserThan;
            arrivedIfCloserThan2 = arrivedIfCloserThan * 2.0f;
            this.distMaxFromPath = distMaxFromPath;
            InitComponents(gameObject);
        }

        private void InitComponents(GameObject gameObject)
        {
            BB = gameObject.GetComponent<Game.BlackBoardComponent>();
            charComp = gameObject.GetComponent<Game.CharacterComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if ((pathKey == Game.BlackBoardComponent.Keys.None) || (destinationKey == Game.BlackBoardComponent.Keys.None))
            {
                Ixtarex.Log.Error("here");
                result.HandleResult(false, null, null);
                return;
            }

            if (!BB.IsSet(pathKey))
            {
                Ixtarex.Log.Error("Not SET - error!");
                result.HandleResult(false, null, null);
                return;
            }

            List<Vector3> path = BB.GetVector3List(pathKey);
            if (path.Count == 0)
            {
                Ixtarex.Log.Error("path.count = 0");
                result.HandleResult(false, null, null);
                return;
            }
            // A one-entry path has no next step, so zero is written and the block succeeds.
            if (path.Count == 1)
            {
                BB.Set(destinationKey, Vector3.Zero);
                result.HandleResult(true, null, null);
                return;
            }

            Vector3 vectorToTarget = path[path.Count - 1] - charComp.Position;
            vectorToTarget.Z = 0.0f;

            Vector3 currentTempDest_s1 = path[path.Count - 1];
            Vector3 currentTempDest_s2 = path[path.Count - 2];

            Vector3 currentDirection = path[path.Count - 1] - path[path.Count - 2];
            currentDirection.Normalize();

            Vector3 currentDestination = path[path.Count - 2];
            Vector3 vectorToNextDestination = currentDestination - charComp.Position;
            vectorToNextDestination.Z = 0;
            if (vectorToNextDestination.Length <= arrivedIfCloserThan)
            {
                // This compares the squared distance with twice the threshold. For example, a
                // threshold of 2 accepts a squared distance of up to 4.
                if (vectorToTarget.LengthSq <= (arrivedIfCloserThan * 2.0f))
                {
                    Ixtarex.Log.Error("cas1");
                    result.HandleResult(true, null, null);
                }
                else
                {
                    // The current step is dropped, zero is written and the block fails, so the
                    // next run aims at the following entry.
                    path.RemoveAt(path.Count - 1);

                    if ((keyDebug != null) && (debugComp != null))
                    {
                        debugComp.UpdateDebugInfo(keyDebug, "Steps : " + path.Count + " C1");
                    }

                    BB.Set(destinationKey, Vector3.Zero);
                    result.HandleResult(false, null, null);
                }
                return;
            }

            // This is the left-hand normal of the segment direction.
            Vector3 normal = new Vector3(-currentDirection.Y, currentDirection.X, 0.0f);

            Ray centerRay = new Ray(currentDestination, normal);
            Ray rightRay = new Ray(currentDestination + new Vector3(normal.X * distMaxFromPath, normal.Y * distMaxFromPath, 0), normal);
            Ray leftRay = new Ray(currentDestination - new Vector3(normal.X * distMaxFromPath, normal.Y * distMaxFromPath, 0), normal);

            float distLeft = Geometry.DistanceSqTwoLines(leftRay, centerRay);
            float distRight = Geometry.DistanceSqTwoLines(rightRay, centerRay);

            bool insideCorridor = false;
            if ((distLeft >= 0.0f) && (distRight >= 0.0f))
                insideCorridor = true;

            bool simpleStepComplete = false;

            if (insideCorridor == true)
            {
                // Within twice the threshold of the path end, the block succeeds without writing a
                // destination.
                if (arrivedIfCloserThan2 >= vectorToTarget.Length)
                {
                    result.HandleResult(true, null, null);
                    return;
                }

                // This is the squared segment length with a floor of 10, so short segments still
                // tolerate about 3.16 units of distance.
                float dist1 = Vector2.DistanceSq(currentTempDest_s1.Sizzle.XZ, currentTempDest_s2.Sizzle.XZ);
                if (dist1 < 10.0f)
                    dist1 = 10.0f;

                float dist2 = Vector2.DistanceSq(currentTempDest_s1.Sizzle.XZ, charComp.Position.Sizzle.XZ);
                float dist3 = Vector2.DistanceSq(currentTempDest_s2.Sizzle.XZ, charComp.Position.Sizzle.XZ);

                // If the character is farther from either end than that length, the step is
                // dropped. Above ten entries a second step is dropped as well.
                if ((dist2 > dist1) || (dist3 > dist1))
                {
                    {
                        path.RemoveAt(path.Count - 1);
                        if (path.Count > 10)
                        {
                            path.RemoveAt(path.Count - 1);
                        }
                        Ixtarex.Log.Error("cas more");
                        simpleStepComplete = true;
                    }
                }
            }

            if (insideCorridor == false)
            {
                Ixtarex.Log.Error("Not inside corridor!");
            }

            if (simpleStepComplete == false)
            {
                currentDestination = path[path.Count - 2];
                vectorToNextDestination = currentDestination - charComp.Position;
                vectorToNextDestination.Z = 0;

                // The last entry is overwritten in place with the next step plus the unit normal.
                path[path.Count - 1] = currentDestination + normal;

                if (normal.X == 0.0f)
                {
                    Ixtarex.Log.Error("Area 1 : " + normal.X + " " + normal.Y + " Final1 " + path[path.Count - 1].X + " " + path[path.Count - 1].Y);
                    Ixtarex.Log.Error("Area 2 : " + normal.X + " " + normal.Y + " Final2 " + path[path.Count - 2].X + " " + path[path.Count - 2].Y);
                }
            }
            else
            {
                Ixtarex.Log.Error("here");
            }

            if ((keyDebug != null) && (debugComp != null))
            {
                debugComp.UpdateDebugInfo(keyDebug, "Steps : " + path.Count + " D2");
            }

            // The value written is relative to the character, not a world position.
            BB.Set(destinationKey, vectorToNextDestination);
            result.HandleResult(true, null, null);
            return;
        }
    }
}
