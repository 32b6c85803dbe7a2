/*
 * Splits the level's ground into a grid of cells so characters, towers, bushes and faction-visible
 * objects can be looked up by area instead of by scanning every object. OnPostStart builds the
 * bounds once, from the map boundaries component or else from bushes, towers and champion spots,
 * then sizes the cell array; every later position-to-cell conversion clamps into that array.
 * Characters enter the lists through Add or OnFactionSet, move through UpdatePosition, which also
 * refreshes their nearest ally, nearest bush and nearby towers, and leave through Remove. The Find
 * methods read the cell lists that the two UpdatePosition overloads fill, while ExtentInfo,
 * WrapPositionOnPath, IsDead and GetValue expose the bounds to other systems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Ixtarex.Engine;
using System.ComponentModel;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Math = System.Math;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Component("Util/Grid", false)]
    class GridComponent : Component, IFastAccess
    {
        #region Inner Classes

        /// <summary>
        /// One grid square. Each list stays null until something is put in it, so every reader
        /// checks for null first; X and Y are set when OnPostStart creates the cell and are not
        /// changed here.
        /// </summary>
        internal class Cell
        {
            public List<BushComponent> bushes;
            public List<TowerComponent> towers;
            public List<CharacterComponent> characters;
            /// <summary>
            /// Filled only through Add and Remove below, which create the list on first use, ignore
            /// a duplicate add and ignore a remove from a cell whose list was never made.
            /// </summary>
            public List<IFactionVisible> factionVisibleObjects;
            // The cell's indices in the grid; an object's GridX / GridY are those of its Cell.
            public int X;
            public int Y;

            public void Add(IFactionVisible factionVisibleObject)
            {
                if (factionVisibleObjects == null)
                    factionVisibleObjects = new List<IFactionVisible>();
                // Contains is a linear search, so calling Add again for an object already in the
                // cell still leaves a single entry.
                if (factionVisibleObjects.Contains(factionVisibleObject))
                    return;
                factionVisibleObjects.Add(factionVisibleObject);
            }

            public void Remove(IFactionVisible factionVisibleObject)
            {
                if (factionVisibleObjects == null)
                    return;
                factionVisibleObjects.Remove(factionVisibleObject);
            }
        }
        #endregion

        /// <summary>
        /// The game manager object: the level object carrying the GameplayComponent, from which the
        /// grid is built. Set by Initialize, cleared by Uninitialize.
        /// </summary>
        private static GameObject gameManager;

        /// <summary>
        /// Gives the grid the level object it is built from (GameplayComponent.OnCreate).
        /// </summary>
        public static void Initialize(GameObject gameManagerObject)
        {
            gameManager = gameManagerObject;
        }

        /// <summary>
        /// Forgets the level object (GameplayComponent.OnDestroy).
        /// </summary>
        public static void Uninitialize()
        {
            gameManager = null;
        }

        /// <summary>
        /// Towers grouped by owning faction; a faction's list is made when its first tower is
        /// added, and ExtentInfo walks every list on each read.
        /// </summary>
        private Dictionary<FactionComponent, List<TowerComponent>> towers = new Dictionary<FactionComponent, List<TowerComponent>>();
        /// <summary>
        /// Only characters whose faction type is Ally are kept in these two lists, split by
        /// champion designation; the fallback scan in FindCharactersAround reads characters only.
        /// </summary>
        public List<CharacterComponent> champions = new List<CharacterComponent>();
        public List<CharacterComponent> characters = new List<CharacterComponent>();

        private GameplayComponent gameplayComponent;
        private bool hasBushes = false;

        /// <summary>
        /// Grid bounds in world units, where the Y fields hold world Z because the grid lies on the
        /// ground plane; after AdjustLimits each span is a whole power of two in world units.
        /// </summary>
        private float minX;
        private float minY;
        private float maxX;
        private float maxY;
        /// <summary>
        /// Cell counts per axis; cells is sized [nbX, nbY] and every cell index is clamped to
        /// these.
        /// </summary>
        private int nbX;
        private int nbY;

        /// <summary>
        /// The squared forms avoid square roots in distance tests: UpdatePosition adds
        /// nearbyRangeEndSq (256) to the character's squared tower-detection range when it looks
        /// for the nearest ally.
        /// </summary>
        const float nearbyRangeBegin = 14f;
        const float nearbyRangeBeginSq = 14f * 14f;
        const float nearbyRangeEnd = 16f;
        const float nearbyRangeEndSq = 16f * 16f;

        private Cell[,] cells;
        /// <summary>
        /// World units per cell as the template sets it; it only chooses nbX and nbY, while deltaX
        /// and deltaY hold the real cell sizes once the bounds are adjusted.
        /// </summary>
        private float cellSize;

        /// <summary>
        /// Real cell width along X and Z, the adjusted span divided by the count: a 128-unit span
        /// over 100 cells gives 1.28.
        /// </summary>
        private float deltaX;
        private float deltaY;

        // The ground plane's height from the map bounds; null when the map has none.
        private float? groundHeight;

        /// <summary>
        /// False when the game manager is unset or has no GameplayComponent; a grid is still built
        /// from whatever bounds are found.
        /// </summary>
        [TemplateIgnore]
        [Browsable(false)]
        public bool HasGrid { get; private set; }

        /// <summary>
        /// Must be set before OnPostStart, since the cell counts are derived from it; changing it
        /// afterwards does not rebuild the grid.
        /// </summary>
        public float CellSize { get => cellSize; set => cellSize = value; }

        public int NbCellX => nbX;

        public int NbCellY => nbY;

        /// <summary>
        /// Set by ComputeQuantizeParameters from the adjusted cell counts.
        /// </summary>
        public int QuantizeXShift { get; private set; }

        public int QuantizeYShift { get; private set; }

        public int QuantizeXAnd { get; private set; }

        public int QuantizeYAnd { get; private set; }

        /// <summary>
        /// ComputeQuantizeParameters sets the delta masks and offsets to 0, so adding
        /// QuantizeDeltaX or QuantizeDeltaY in the cell conversions leaves the result unchanged.
        /// </summary>
        public int QuantizeDeltaXAnd { get; private set; }

        public int QuantizeDeltaYAnd { get; private set; }

        public float QuantizeDeltaX { get; private set; }

        public float QuantizeDeltaY { get; private set;}

        /// <summary>
        /// The north-west corner of the grid on the ground (smallest X, largest Z); null before
        /// the grid is built. RightVector runs along the grid's width and DownVector along its
        /// height, so a point at ratio (u, v) of the map is CornerNW + RightVector * u + DownVector * v.
        /// </summary>
        public Vector3? CornerNW => cells == null ? (Vector3?)null : new Vector3(minX, 0f, maxY);

        public Vector3 RightVector => new Vector3(maxX - minX, 0f, 0f);

        public Vector3 DownVector => new Vector3(0f, 0f, minY - maxY);

        // The radius of the bush with the biggest radius
        [TemplateIgnore]
        [Browsable(false)]
        public float BiggestHitBoxRadius { get; private set; }

        /// <summary>
        /// Add feeds this each character's radius; the stored value only ever grows.
        /// </summary>
        public void RegisterHitBox (float radius)
        {
            if (radius > this.BiggestHitBoxRadius)
                this.BiggestHitBoxRadius = radius;
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Builds the grid in a fixed order: bounds first, then AdjustLimits on each axis, then the
        /// quantize parameters that read the adjusted counts and bounds, and finally the cell
        /// array.
        /// </summary>
        public override void OnPostStart()
        {
            base.OnPostStart();
            // In extremely rare cases, OnPostStart was executed two times for grid_comp.
            if (cells != null)
                return;

            // Build grid
            HasGrid = true;
            // gameplayComponent stays null when the manager lacks a GameplayComponent; the manager
            // object itself, if set, is still searched for map boundaries and bushes.
            gameplayComponent = null;
            GameObject parent = gameManager?.GetComponent<GameplayComponent>()?.GameObject;
            if (parent == null)
            {
                parent = gameManager;
                HasGrid = false;
            }
            else
                gameplayComponent = parent.GetComponent<GameplayComponent>();

            bool hasMapBoundaries = false;
            if (parent != null)
            {
                var mapBoundaries = parent.GetComponent<MapBoundariesComponent>();
                if (mapBoundaries != null)
                {
                    hasMapBoundaries = true;

                    // Ground bounds map world X to the grid's X and world Z to its Y; the world Y
                    // of the minimum corner becomes the height GetValue reports.
                    Vector3 minBound = mapBoundaries.GroundMinBound;
                    Vector3 maxBound = mapBoundaries.GroundMaxBound;

                    minX = minBound.X;
                    groundHeight = minBound.Y;
                    minY = minBound.Z;
                    maxX = maxBound.X;
                    maxY = maxBound.Z;
                }
            }

            // Ground bounds are not available, we try to compute map bounds ourselves
            float maxBushHitboxRadius = 0f;
            // Computed bounds start inverted at plus and minus 10000, so the first point found
            // moves both the minimum and the maximum.
            if (hasMapBoundaries == false)
            {
                // A fixed divisor applied to local scales in the bush and tower offsets below.
                float defaultChamp = 24.0f;
                minX = 10000f;
                minY = 10000f;
                maxX = -10000f;
                maxY = -10000f;

                // We take the opportunity to get the biggest hit box radius from a real bush
                if (parent != null)
                {
                    // Bushes are the OptimizeGroup children that have a HitBox_Bush child; any
                    // other child is skipped.
                    var optimGroup = parent.Find("OptimizeGroup");
                    if (optimGroup != null)
                    {
                        for (int i = 0; i < optimGroup.ChildrenCount; ++i)
                        {
                            var largeTower = optimGroup.Children.ElementAt(i);
                            var hitBoxBush = largeTower.Find("HitBox_Bush");
                            if (hitBoxBush == null)
                                continue;

                            hasBushes = true;
                            var scale = largeTower.LocalScale;
                            // The collider radius is scaled by the largest axis of the bush's
                            // local scale: radius 1.5 with scale (2, 1, 3) gives 4.5.
                            float radius = hitBoxBush.GetComponent<CapsuleColliderComponent>().Radius * Math.Max(Math.Max(scale.X, scale.Y), scale.Z);
                            if (radius > maxBushHitboxRadius)
                                maxBushHitboxRadius = radius;

                            // The offset uses the first child's local scale when the bush has
                            // children, else its own; X and Z are extended separately so the
                            // bounds cover each bush point.
                            var localScale = largeTower.ChildrenCount > 0 ? largeTower.Children.ElementAt(0).LocalScale : largeTower.LocalScale;
                            ExtendTo(ref minX, ref maxX, largeTower.WorldPosition.X + (hitBoxBush.LocalPosition.X - localScale.X / defaultChamp) * scale.X);
                            ExtendTo(ref minY, ref maxY, largeTower.WorldPosition.Z + (hitBoxBush.LocalPosition.Z - localScale.Z / defaultChamp) * scale.Z);
                        }
                    }
                }

                // Each child of a tower group counts as a tower and must have a Hitbox_Core child,
                // since its local position is read without a null check; it widens both X and Z.
                var towerGroups = World.Root.GetComponentsInChildren<TowerGroupComponent>();
                if (towerGroups != null)
                {
                    foreach (var towerGroup in towerGroups)
                    {
                        for (int i = 0; i < towerGroup.GameObject.ChildrenCount; ++i)
                        {
                            var tower = towerGroup.GameObject.Children.ElementAt(i);
                            var localScale = tower.LocalScale;
                            // localScale and scale hold the same value, so the core offset is its
                            // local position times the square of the scale divided by
                            // defaultChamp.
                            var scale = tower.LocalScale;

                            ExtendTo(ref minX, ref maxX, tower.WorldPosition.X + tower.Find("Hitbox_Core").LocalPosition.X * localScale.X / defaultChamp * scale.X);
                            ExtendTo(ref minY, ref maxY, tower.WorldPosition.Z + tower.Find("Hitbox_Core").LocalPosition.Z * localScale.Z / defaultChamp * scale.Z);
                        }
                    }
                }

                // Champion spots only widen X; the designation search runs only when this lookup
                // returns null, while an empty result skips both.
                var spotChampions = World.Root.GetComponentsInChildren<SpotChampionComponent>(true);
                if (spotChampions != null)
                {
                    foreach (var spotChampion in spotChampions)
                        ExtendTo(ref minX, ref maxX, spotChampion.Position.X);
                }
                else
                {
                    var characterDesignationChampions = World.Root.GetComponentsInChildren<CharacterDesignationComponent>(true);
                    foreach (var characterDesignationChampion in characterDesignationChampions)
                    {
                        if (characterDesignationChampion.charDesignation != CharacterDesignation.Champion)
                            continue;

                        ExtendTo(ref minX, ref maxX, characterDesignationChampion.Position.X);
                    }
                }

                // Add margin
                minX = minX - 6f;
                // A 6-unit margin on every side, added only to computed bounds and not to map
                // boundaries.
                minY = minY - 6f;
                maxX = maxX + 6f;
                maxY = maxY + 6f;
            }

            // Adjust the limits for a clean 2^n subdivision

            nbX = (int)((maxX - minX) / cellSize + 0.5f);
            // nbX is the span over cellSize rounded to nearest: a 200-unit span with cellSize 2
            // gives (int)(100.5) = 100 cells, which AdjustLimits then fits into a power-of-two
            // span.
            AdjustLimits(ref minX, ref maxX, ref nbX);

            nbY = (int)((maxY - minY) / cellSize + 0.5f);
            AdjustLimits(ref minY, ref maxY, ref nbY);

            ComputeQuantizeParameters();

            // Every cell is created here, so later lookups into the array never meet a null cell.
            cells = new Cell[nbX, nbY];
            for (int x = 0; x < nbX; ++x)
            for (int y = 0; y < nbY; ++y)
                cells[x, y] = new Cell { X = x, Y = y };
        }

        /// <summary>
        /// Reads the final counts and bounds, so it must run after both AdjustLimits calls.
        /// </summary>
        private void ComputeQuantizeParameters()
        {
            // Asserts at most 256 cells per axis and a near-integer condition on the four bounds.
            Ixtarex.Log.Assert(nbX <= 256.0f && nbY <= 256.0f);
            Ixtarex.Log.Assert((minX - (int)(minX - 0.5f)) < 0.001f && (minY - (int)(minY - 0.5f)) < 0.001f &&
                    (maxX - (int)(maxX + 0.5)) < 0.001f && (maxY - (int)(maxY + 0.5)) < 0.001f);

            // The shift and masks come from the floor of log2 of each count: with nbX 100 and nbY
            // 50, QuantizeXShift is 5, QuantizeXAnd is 63 (2^6 - 1) and QuantizeYAnd is 31.
            QuantizeXShift = (int)Math.Log(nbY, 2);
            QuantizeYShift = 0;

            QuantizeXAnd = (1 << (int)Math.Log(nbX, 2)) - 1;
            QuantizeYAnd = (1 << (int)Math.Log(nbY, 2)) - 1;

            QuantizeDeltaXAnd = 0;
            QuantizeDeltaYAnd = 0;

            QuantizeDeltaX = 0;
            QuantizeDeltaY = 0;

            // The adjusted span over the count, so these differ from cellSize whenever
            // AdjustLimits widened the span.
            deltaX = (maxX - minX) / nbX;
            deltaY = (maxY - minY) / nbY;
        }

        /// <summary>
        /// Return the bigger area that fits in the limits from a cell of integer dimensions
        /// </summary>
        private void ExtendTo(ref float minValue, ref float maxValue, float newPoint)
        {
            // Floor and ceiling keep the bounds on whole units: a new low point at 12.3 sets the
            // minimum to 12, and a new high point at 40.2 sets the maximum to 41.
            if (newPoint < minValue)
                minValue = (float)Math.Floor(newPoint);
            if (newPoint > maxValue)
                maxValue = (float)Math.Ceiling(newPoint);
        }

        /// <summary>
        /// The goal is to have a number of cells that can be divided by two at least 4 times
        /// </summary>
        private void AdjustLimits(ref float minValue, ref float maxValue, ref int nbCells)
        {
            // nbShift is the number of bits needed for nbCells: for 100 cells, log2(99) gives 6,
            // plus 1 is 7, so sizeCells is 128.
            int nbShift = (int)Math.Log(nbCells - 1, 2) + 1;
            int sizeCells = 1 << nbShift;

            // Each pass halves nbCells and steps sizeCells down one power of two; the test also
            // reads minValue, so where the loop stops depends on the bound's value as well as on
            // the count.
            while (sizeCells > 255 || minValue * 10f / sizeCells <= nbShift)
            {
                nbCells >>= 1;
                sizeCells = 1 << (nbShift--);
            }

            // The spare cells are split around the old range: 128 - 100 = 28 lowers the minimum by
            // 14 and the maximum becomes minimum + 128, so the span is sizeCells world units while
            // nbCells keeps its own value.
            int missing = sizeCells - nbCells;
            minValue -= missing / 2;
            maxValue = minValue + sizeCells;

            Ixtarex.Log.Assert(nbCells >= 4);
        }

        /// <summary>
        /// CharacterAdded fires for every character that has a faction, before the Ally check,
        /// while only Ally characters enter champions or characters.
        /// </summary>
        public void Add (CharacterComponent character)
        {
            Ixtarex.Log.Assert(character.Faction != null, "TowerComponent: character added before attribution of faction");
            if (character.Faction == null)
                return;

            CharacterAdded?.Invoke(character);
            RegisterHitBox(character.GetRadius());

            if (character.Faction.Type == FactionType.Ally)
            {
                if (character.CharDesignation == CharacterDesignation.Champion)
                   champions.Add(character);
                else
                    characters.Add(character);
            }
        }

        /// <summary>
        /// For a character whose faction is set after it was added; it applies the same Ally split
        /// as Add but raises no event and registers no radius.
        /// </summary>
        public void OnFactionSet (CharacterComponent character, FactionComponent faction)
        {
            if (faction.Type == FactionType.Ally)
            {
                if (character.CharDesignation == CharacterDesignation.Champion)
                    champions.Add(character);
                else
                    characters.Add(character);
            }
        }

        /// <summary>
        /// A faction's list is created with its first tower.
        /// </summary>
        public void AddTowerInFaction(TowerComponent tower, FactionComponent faction)
         {
            if (towers.TryGetValue(faction, out var towerList) == true)
                towerList.Add(tower);
            else
                towers.Add(faction, new List<TowerComponent> { tower} );
        }

        /// <summary>
        /// Does nothing when the faction has no list or the tower is not in it.
        /// </summary>
        public void RemoveTower(TowerComponent tower, FactionComponent faction)
        {
            if (towers.TryGetValue(faction, out var towerList) == true)
            {
                if (towerList.Contains(tower) == true)
                    towerList.Remove(tower);
            }
        }

        /// <summary>
        /// Called per character update: it always drops the character's nearby towers first, then
        /// either takes a dead character out of its cell, refreshes the nearby data when the
        /// character stays in its cell, or moves it to its new cell.
        /// </summary>
        public void UpdatePosition(CharacterComponent character)
        {
            ClearNearbyTowers(character);

            // GridX and GridY are -1 while the character has no cell.
            int oldX = character.GridX;
            int oldY = character.GridY;

            // Dead characters are taken out of the cell's visible-object and character lists,
            // and the update returns before any new cell is computed.
            if (character.IsDead == true)
            {
                // We remove the character
                if (oldX != -1 && oldY != -1)
                {
                    // GridX and GridY are not reset here, so a later call still sees the old cell.
                    cells[oldX, oldY].Remove(character);
                    cells[oldX, oldY].characters?.Remove(character);
                }
                return;
            }

            Vector3 pos = character.Position;
            // Position to cell: subtract the grid origin, divide by the real cell size, truncate,
            // then clamp. With minX -64 and deltaX 2, X = 5 gives (5 + 64) / 2 = 34.5, cell 34; X
            // = -70 gives -3, clamped to 0.
            int gr_x = Math.Min(Math.Max((int)((pos.X - this.minX + this.QuantizeDeltaX) / this.deltaX), 0), nbX - 1);
            int gr_y = Math.Min(Math.Max((int)((pos.Z - this.minY + this.QuantizeDeltaY) / this.deltaY), 0), nbY - 1);

            if (oldX == gr_x && oldY == gr_y)
            {
                // Allies count only within 16 units plus the character's own tower detection
                // range, compared as squares.
                float maxRangeSq = nearbyRangeEndSq + character.MaxTowerDetectionRangeSq;
                // Characters with a tower designation skip the whole neighbourhood scan.
                if (character.TowerDesignation == TowerTypeDesignation.None &&
                    oldX != -1 && oldY != -1)
                {
                    // Champions scan two cells each way (up to 5 by 5 cells), other characters one
                    // (up to 3 by 3), cut at the grid edges.
                    int xFrom = Math.Max(0, oldX - (character.IsChampion == true ? 2 : 1));
                    int xTo = Math.Min(nbX - 1, oldX + (character.IsChampion == true ? 2 : 1));
                    int yFrom = Math.Max(0, oldY - (character.IsChampion == true ? 2 : 1));
                    int yTo = Math.Min(nbY - 1, oldY + (character.IsChampion == true ? 2 : 1));

                    float minDistanceAllyTower = float.MaxValue;
                    float minDistanceAllyBush = float.MaxValue;
                    for (int x = xFrom; x <= xTo; ++x)
                    {
                        for (int y = yFrom; y <= yTo; ++y)
                        {
                            var cell = cells[x, y];

                            // The nearest active bush is searched only while the character is not
                            // in a live bush; with <=, a later bush at the same distance replaces
                            // an earlier one.
                            if (cell.bushes != null && (character.Bush == null || character.Bush.Destroyed == true))
                            {
                                foreach (var bush in cell.bushes)
                                {
                                    if (bush.IsVisibilityActive == false)
                                        continue;

                                    float distanceSq = Vector3.DistanceSq(pos, bush.Position);
                                    if (distanceSq <= minDistanceAllyBush)
                                    {
                                        minDistanceAllyBush = distanceSq;
                                        character.NearestBushAlly = bush;
                                    }
                                }
                            }

                            // The ally search walks the faction's alive list rather than the cell,
                            // bounded by maxRangeSq, and skips the character itself.
                            var aliveCharacters = character.Faction.AliveCharactersInTheFaction;
                            if (aliveCharacters != null)
                            {
                                foreach (var charac in aliveCharacters)
                                {
                                    if (charac == character)
                                        continue;

                                    float distanceSq = Vector3.DistanceSq(pos, charac.Position);
                                    if (distanceSq <= minDistanceAllyTower && distanceSq <= maxRangeSq)
                                    {
                                        minDistanceAllyTower = distanceSq;
                                        character.NearestAlly = charac;
                                    }
                                }
                            }

                            if (cell.towers == null)
                                continue;

                            // Dead towers are skipped; towers within 14 units (196 squared) become
                            // nearby towers, own-faction ones only when they are not higher than
                            // the character.
                            foreach (var tower in cell.towers)
                            {
                                if (tower.IsDead == true)
                                    continue;
                                if (tower.Faction == character.Faction)
                                {
                                    float distanceSq = tower.DistanceToSq(pos);
                                    if (distanceSq <= 196f && // don't want to gather all the points for this operation
                                        tower.Position.Y <= character.Position.Y)
                                        AddNearbyTower(character, tower);
                                }
                                else
                                {
                                    float distanceSq = tower.DistanceToSq(pos);
                                    if (distanceSq <= 196f)
                                        AddNearbyTower(character, tower);
                                }
                            }
                        }
                    }
                }
                // When the cell is unchanged only the nearby data is refreshed; a character whose
                // spawn set its cell (FactionComponent) joins that cell's list here.
                if (oldX != -1 && oldY != -1)
                {
                    Cell standing = cells[oldX, oldY];
                    if (standing.characters == null)
                        standing.characters = new List<CharacterComponent>();
                    if (!standing.characters.Contains(character))
                        standing.characters.Add(character);
                }
                return;
            }

            // The old cell is read from GridX and GridY inside a try, so an exception is logged
            // and the move goes on with no old cell.
            Cell cell_old = null;
            try
            {
                if (character.GridX != -1 && character.GridY != -1)
                    cell_old = cells[character.GridX, character.GridY];
            }
            catch (Exception e) 
            {
                Ixtarex.Log.Error("FindNearby Exception : " + e);
            }
            Cell cell_new = cells[gr_x, gr_y];
            // ChangeCell receives both cells before the cell lists change, so at that moment the
            // character is still listed in the old cell.
            character.ChangeCell(gr_x, gr_y, cell_old, cell_new);
            
            if (cell_old != null && cell_old.characters != null)
                cell_old.characters.Remove(character);

            if (cell_new.characters == null)
                cell_new.characters = new List<CharacterComponent>();
            cell_new.characters.Add(character);
        }

        /// <summary>
        /// The server's visibility provider hands in the objects it lists each frame: each is put
        /// in the cell it stands in now.
        /// </summary>
        public void UpdateGridObject(IFactionVisible provider, List<IFactionVisible> visibleObjects)
        {
            if (cells == null || visibleObjects == null)
                return;

            foreach (var visibleObject in visibleObjects)
                UpdatePosition(visibleObject);
        }

        /// <summary>
        /// Unlike the character overload, this only moves the object between visible-object lists
        /// and does nothing at all when its cell is unchanged.
        /// </summary>
        public void UpdatePosition(IFactionVisible factionVisibleObject)
        {
            int oldX = factionVisibleObject.GridX;
            int oldY = factionVisibleObject.GridY;

            Vector3 pos = factionVisibleObject.Position;
            int gr_x = Math.Min(Math.Max((int)((pos.X - this.minX + this.QuantizeDeltaX) / this.deltaX), 0), nbX - 1);
            int gr_y = Math.Min(Math.Max((int)((pos.Z - this.minY + this.QuantizeDeltaY) / this.deltaY), 0), nbY - 1);

            if (oldX == gr_x && oldY == gr_y)
                return;

            Cell cell_old = oldX != -1 && oldY != -1 ? cells[oldX, oldY] : null;
            Cell cell_new = cells[gr_x, gr_y];
            // ChangeCell runs before the lists change; Cell.Add ignores an object already listed
            // in the new cell.
            factionVisibleObject.ChangeCell(gr_x, gr_y, cell_old, cell_new);

            if (cell_old != null)
                cell_old.Remove(factionVisibleObject);
            cell_new.Add(factionVisibleObject);
        }

        public void Remove(CharacterComponent character)
        {
            // Only a character the grid holds leaves it: a player's champion also has its cell
            // freed here before it is added.
            if (champions.Contains(character) || characters.Contains(character))
                CharacterRemoved?.Invoke(character);

            // Without a faction, the list removal is skipped and only the nearby towers are
            // cleared before the method returns.
            if (character.Faction != null && character.Faction.Type == FactionType.Ally)
            {
                if (character.CharDesignation == CharacterDesignation.Champion)
                    champions.Remove(character);
                else
                    characters.Remove(character);
            }

            ClearNearbyTowers(character);
            var aliveCharacters = character.Faction?.AliveCharactersInTheFaction;
            if (aliveCharacters == null)
                return;

            // Other alive characters drop this one as their nearest ally; one whose nearest bush
            // is this character's OldBush loses it, and that bush is marked IsOut.
            foreach (var otherCharacter in aliveCharacters)
            {
                if (otherCharacter.NearestAlly == character)
                    otherCharacter.NearestAlly = null;

                if (otherCharacter.NearestBushAlly == character.OldBush)
                {
                    otherCharacter.NearestBushAlly = null;
                    if (character.OldBush != null)
                        character.OldBush.IsOut = true;
                }
            }

            // Finally the character leaves its OldBush, which is marked IsOut.
            if (character.OldBush != null)
            {
                character.OldBush.CharactersInBush.Remove(character);
                character.OldBush.IsOut = true;
            }
        }

        /// <summary>
        /// Undoes AddNearbyTower for each live tower in the character's list: the slot picked by
        /// the same rule (index 0 when the first entry is the string "null", else 1) is removed, a
        /// "0" or "1" string is appended, and the character's list is then emptied; each tower's
        /// list must hold at least i + 1 entries.
        /// </summary>
        private void ClearNearbyTowers(CharacterComponent character)
        {
            var towerList = character.NearbyTowers;
            if (towerList == null)
                return;

            foreach (var tower in towerList)
            {
                if (tower == null || tower.Destroyed == true)
                    continue;

                int i = tower.NearbyCharacters[0] == "null" ? 0 : 1;

                tower.NearbyCharacters.RemoveAt(i);

                int startRange;
                int range;
                // Zangoos towers use range 2, all others range 1; startRange is 1 for both.
                if (tower.Race == FactionComponent.RaceType.Zangoos)
                {
                    startRange = 1;
                    range = 2;
                }
                else
                {
                    startRange = 1;
                    range = 1;
                }

                // Enemy characters append (range + i) % 2, others (i + 1) % 2: for an enemy at a
                // Zangoos tower with i = 1 that is 3 % 2, giving "1", at another tower (1 + 1) % 2
                // gives "0"; a non-enemy with i = 0 appends "1".
                tower.NearbyCharacters.Add(character.Faction.Type == FactionType.Enemy ? "" + ((range + i) % 2) : "" + ((i + 2 - startRange) % 2));
            }

            character.NearbyTowers.Clear();
        }

        /// <summary>
        /// Rebuilds a character's nearby towers from the block of cells running from two below to
        /// one above its cell on each axis, up to 4 by 4 cells.
        /// </summary>
        private void UpdateNearbyTowers(List<TowerComponent> towerList, CharacterComponent character, bool enemyTowers)
        {
            float posX = character.Position.X;
            float posY = character.Position.Z;

            float maxRange;
            // Tower-designated characters only empty their own list, leaving the towers' slots as
            // they are, and search 20 units; others undo their tower entries and search 16 units
            // plus their detection range.
            if (character.TowerDesignation != TowerTypeDesignation.None)
            {
                character.NearbyTowers.Clear();
                maxRange = 20f;
            }
            else
            {
                ClearNearbyTowers(character);
                maxRange = nearbyRangeEnd + character.MaxTowerDetectionRange;
            }

            int gr_x = Math.Min(Math.Max((int)((posX - this.minX + this.QuantizeDeltaX) / this.deltaX), 0), nbX - 1);
            int gr_y = Math.Min(Math.Max((int)((posY - this.minY + this.QuantizeDeltaY) / this.deltaY), 0), nbY - 1);

            int xFrom = Math.Max(0, gr_x - 2);
            int xTo = Math.Min(nbX - 1, gr_x + 1);
            int yFrom = Math.Max(0, gr_y - 2);
            int yTo = Math.Min(nbY - 1, gr_y + 1);
            for (int x = xFrom; x <= xTo; ++x)
            {
                for (int y = yFrom; y <= yTo; ++y)
                {
                    var nearbyTowers = cells[x, y].towers;
                    if (nearbyTowers == null)
                        continue;

                    foreach (var tower in nearbyTowers)
                    {
                        if (tower.IsDead == true)
                            continue;
                        var towerPos = tower.Position;

                        float diffX = posX - towerPos.X;
                        float diffY = posY - towerPos.Z;

                        // A cheap per-axis test comes before the squared distance; the final test
                        // keeps only towers within 16 units (256 squared), whatever maxRange is.
                        if (Math.Abs(diffX) > maxRange || Math.Abs(diffY) > maxRange)
                            continue;

                        float distanceSq = diffX*diffX + diffY*diffY;
                        if (distanceSq > 256f)
                            continue;

                        AddNearbyTower(character, tower);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the slot at index 0 when the first entry is the string "null", else at index 1,
        /// and appends the character's HeroID; the tower is added to the character's list without a
        /// duplicate check.
        /// </summary>
        private void AddNearbyTower (CharacterComponent character, TowerComponent tower)
        {
            int i = tower.NearbyCharacters[0] == "null" ? 0 : 1;

            tower.NearbyCharacters.RemoveAt(i);
            tower.NearbyCharacters.Add(character.HeroID);

            character.NearbyTowers.Add(tower);
        }

        /// <summary>
        /// The source itself is always excluded, after any caller test has passed.
        /// </summary>
        public void FindCharactersAround (CharacterComponent source, float range, bool justNeedOne, ref List<CharacterComponent> characterList, Func<CharacterComponent, bool> testFunction = null)
        {
            FindCharactersAround(source.Position, range, justNeedOne, ref characterList, (testedCharacter) => { return (testFunction == null || testFunction(testedCharacter)) && testedCharacter != source; });
        }

        /// <summary>
        /// Collects characters whose X and Z lie in the square of half-side range around the
        /// position, a box rather than a circle; a null list is created, an existing one is purged
        /// of destroyed entries, and new results are appended to what remains.
        /// </summary>
        public void FindCharactersAround(Vector3 sourcePosition, float range, bool justNeedOne, ref List<CharacterComponent> characterList, Func<CharacterComponent, bool> testFunction = null)
        {
            if (characterList == null)
                characterList = new List<CharacterComponent>();
            else
                characterList.ClearDestroyedObjects();

            // These locals shadow the bound fields; this.minX and the like are the grid's own
            // bounds.
            float minX = sourcePosition.X - range;
            float maxX = sourcePosition.X + range;
            float minY = sourcePosition.Z - range;
            float maxY = sourcePosition.Z + range;

            // A box reaching past the grid bounds falls back to a linear scan of the characters
            // list only, so champions and non-Ally characters are not found on this path. Example:
            // range 5 at X = 3 with a grid minimum of 0 gives a box minimum of -2 and takes this
            // path.
            if (minX < this.minX || minY < this.minY || maxX > this.maxX || maxY > this.maxY)
            {
                foreach (var character in characters)
                {
                    if (character.Position.X < minX || character.Position.X > maxX ||
                        character.Position.Z < minY || character.Position.Z > maxY)
                        continue;

                    if (testFunction != null && testFunction(character) == false)
                        continue;

                    characterList.Add(character);

                    if (justNeedOne == true)
                        return;
                }
                return;
            }

            // The box corners become cell ranges, clamped like the cell conversion; each cell's
            // characters are then tested against the exact box.
            int xFrom = Math.Min(nbX - 1, Math.Max(0, (int)((minX - this.minX + this.QuantizeDeltaX) / this.deltaX)));
            int xTo = Math.Min(nbX - 1, Math.Max(0, (int)((maxX - this.minX + this.QuantizeDeltaX) / this.deltaX)));
            int yFrom = Math.Min(nbY - 1, Math.Max(0, (int)((minY - this.minY + this.QuantizeDeltaY) / this.deltaY)));
            int yTo = Math.Min(nbY - 1, Math.Max(0, (int)((maxY - this.minY + this.QuantizeDeltaY) / this.deltaY)));

            AxisBox2 AABB = new AxisBox2(minX, minY, maxX, maxY);
            for (int x = xFrom; x <= xTo; ++x)
            {
                for (int y = yFrom; y <= yTo; ++y)
                {
                    var characters = this.cells[x, y].characters;
                    if (characters == null)
                        continue;

                    foreach (var character in characters)
                    {
                        if (AABB.Contains(character.Position.Sizzle.XZ) == false)
                            continue;

                        if (testFunction != null && testFunction(character) == false)
                            continue;

                        characterList.Add(character);

                        // justNeedOne stops at the first match, so the call adds at most one
                        // entry.
                        if (justNeedOne == true)
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// The same box query for faction-visible objects, except that a box past the grid bounds
        /// returns with nothing added, and objects are taken per cell without an exact box test, so
        /// results can lie up to a cell outside the range.
        /// </summary>
        public void FindFactionVisibleObjectsAround(Vector3 sourcePosition, float range, ref List<IFactionVisible> factionVisibleList, Func<IFactionVisible, bool> testFunction = null)
        {
            if (factionVisibleList == null)
                factionVisibleList = new List<IFactionVisible>();
            else
                factionVisibleList.ClearDestroyedObjects();

            float minX = sourcePosition.X - range;
            float maxX = sourcePosition.X + range;
            float minY = sourcePosition.Z - range;
            float maxY = sourcePosition.Z + range;

            if (minX < this.minX || minY < this.minY || maxX > this.maxX || maxY > this.maxY)
                return;

            int xFrom = Math.Min(nbX - 1, Math.Max(0, (int)((minX - this.minX + this.QuantizeDeltaX) / this.deltaX)));
            int xTo = Math.Min(nbX - 1, Math.Max(0, (int)((maxX - this.minX + this.QuantizeDeltaX) / this.deltaX)));
            int yFrom = Math.Min(nbY - 1, Math.Max(0, (int)((minY - this.minY + this.QuantizeDeltaY) / this.deltaY)));
            int yTo = Math.Min(nbY - 1, Math.Max(0, (int)((maxY - this.minY + this.QuantizeDeltaY) / this.deltaY)));

            for (int x = xFrom; x <= xTo; ++x)
            {
                for (int y = yFrom; y <= yTo; ++y)
                {
                    var factionVisibleObjects = cells[x, y].factionVisibleObjects;
                    if (factionVisibleObjects == null)
                        continue;

                    foreach (var factionVisibleObject in factionVisibleObjects)
                    {
                        if (testFunction == null || testFunction(factionVisibleObject) == true)
                            factionVisibleList.Add(factionVisibleObject);
                    }
                }
            }
        }

        /// <summary>
        /// Raised when a character is added to (or removed from) the grid's lists.
        /// </summary>
        public event Action<CharacterComponent> CharacterAdded;
        /// <summary>
        /// CharacterRemoved fires only for a character in champions or characters, so a non-Ally
        /// character gets CharacterAdded but never CharacterRemoved.
        /// </summary>
        public event Action<CharacterComponent> CharacterRemoved;

        /// <summary>
        /// The cell holding a world position; positions outside the grid fall into the edge cells.
        /// None before the grid is built (a character spawned at the level's start).
        /// </summary>
        internal Cell GetCell(Vector3 position)
        {
            if (cells == null)
                return null;
            int gr_x = Math.Min(Math.Max((int)((position.X - this.minX + this.QuantizeDeltaX) / this.deltaX), 0), nbX - 1);
            int gr_y = Math.Min(Math.Max((int)((position.Z - this.minY + this.QuantizeDeltaY) / this.deltaY), 0), nbY - 1);
            return cells[gr_x, gr_y];
        }

        /// <summary>
        /// A world position in cell coordinates, with the fraction kept: X along world X, Y along
        /// world Z, one unit per cell.
        /// </summary>
        public Vector2 WorldToCell(Vector3 position)
        {
            // With minX -64, deltaX 2 and X = 5 this gives 34.5; nothing is clamped, so positions
            // off the grid give negative or too large values.
            return new Vector2((position.X - this.minX + this.QuantizeDeltaX) / this.deltaX, (position.Z - this.minY + this.QuantizeDeltaY) / this.deltaY);
        }

        /// <summary>
        /// The speeds the AI walks at in the map's extents (template-set).
        /// </summary>
        public float ExtentDefaultSpeed { get; set; }
        public float ExtentDefaultSpeedPlayers { get; set; }
        public float ExtentMaxSpeed { get; set; }

        /// <summary>
        /// The map's extents: its ground bounds, each side's towers (the middle of the player
        /// side's towers and of the other towers split the map in two) and the towers to steer
        /// around in each (the other side's; all of them on the whole map).
        /// </summary>
        public NavMesh.ExtentInfo ExtentInfo
        {
            get
            {
                // Each read builds a new ExtentInfo and walks every tower list.
                var extentInfo = new NavMesh.ExtentInfo
                {
                    MinBound = new Vector3(minX, 0f, minY),
                    MaxBound = new Vector3(maxX, 0f, maxY),
                    DefaultSpeed = ExtentDefaultSpeed,
                    DefaultSpeedPlayers = ExtentDefaultSpeedPlayers,
                    MaxSpeed = ExtentMaxSpeed,
                };
                var playerTowers = new List<TowerComponent>();
                var otherTowers = new List<TowerComponent>();
                foreach (var factionTowers in towers)
                {
                    foreach (var tower in factionTowers.Value)
                    {
                        if (tower == null || tower.IsDead)
                            continue;
                        // Each live tower is avoided on the whole-map extent; Ally towers are also
                        // avoided on the enemy extent, and all other towers on the player extent.
                        var avoidTower = new AvoidTower { spawnPos = tower.Position, colliderRadius = TowerColliderRadius(tower) };
                        extentInfo.FullMapExtent.avoidTowers.Add(avoidTower);
                        if (factionTowers.Key.Type == FactionType.Ally)
                        {
                            playerTowers.Add(tower);
                            extentInfo.EnemyMapExtent.avoidTowers.Add(avoidTower);
                        }
                        else
                        {
                            otherTowers.Add(tower);
                            extentInfo.PlayerMapExtent.avoidTowers.Add(avoidTower);
                        }
                    }
                }
                if (playerTowers.Count > 0)
                    extentInfo.PlayerSideCenter = playerTowers.Aggregate(new Vector3(), (sum, tower) => sum + tower.Position) * (1f / playerTowers.Count);
                if (otherTowers.Count > 0)
                    extentInfo.EnemySideCenter = otherTowers.Aggregate(new Vector3(), (sum, tower) => sum + tower.Position) * (1f / otherTowers.Count);
                return extentInfo;
            }
        }

        /// <summary>
        /// The radius of a tower's capsule collider (on its object or below), 0 without one.
        /// </summary>
        static float TowerColliderRadius(TowerComponent tower)
        {
            var collider = tower.GameObject.GetComponent<CapsuleColliderComponent>(true);
            return collider != null ? collider.Radius : 0f;
        }

        /// <summary>
        /// The nearest place on the grid's walkable ground: the position brought inside the map's
        /// bounds; the position itself before the grid is built.
        /// </summary>
        public Vector3 WrapPositionOnPath(Vector3 position)
        {
            if (cells == null)
                return position;
            // Only X and Z are clamped and Y is kept: X = -80 with minX -64 becomes -64.
            return new Vector3(Math.Min(Math.Max(position.X, minX), maxX), position.Y, Math.Min(Math.Max(position.Z, minY), maxY));
        }

        /// <summary>
        /// The straight distance between the two points when nothing blocks the line between them
        /// (the level's nav mesh ray cast meets no edge), float.MaxValue when something does. Without
        /// a nav mesh in the level, the straight distance.
        /// </summary>
        public float DistanceWithRaytrace(Vector3 from, Vector3 to)
        {
            // The nav mesh is looked up again on each call.
            var navMesh = World.Root.GetComponent<NavMeshComponent>(true);
            Vector3 hit;
            if (navMesh != null && NavMeshComponent.Raycast(from, to, out hit, navMesh))
                return float.MaxValue;
            return Vector3.Distance(from, to);
        }

        /// <summary>
        /// A cell is dead when it lies outside the grid, beyond the map bounds, or when the grid
        /// is not built yet.
        /// </summary>
        public bool IsDead(Game.Cell cell)
        {
            // Coordinates are floored, so -0.2 gives -1 and the cell is dead; an index equal to
            // nbX or nbY is dead as well.
            int x = (int)Math.Floor(cell.Coordinates.X);
            int y = (int)Math.Floor(cell.Coordinates.Y);
            return cells == null || x < 0 || y < 0 || x >= nbX || y >= nbY;
        }

        /// <summary>
        /// The ground height at a cell face: the grid lies on the ground plane of the map bounds,
        /// or at the grid object's height when the map has no bounds.
        /// </summary>
        public float GetValue(CellFace face)
        {
            // Every face gets the same height, whichever face is passed.
            return groundHeight ?? GameObject.WorldPosition.Y;
        }

        #region Fast Access
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
        #endregion
    }

    /// <summary>
    /// The grid's result lists are reused from query to query: entries destroyed since are
    /// dropped before new results are added.
    /// </summary>
    static class GridListExtensions
    {
        public static void ClearDestroyedObjects(this List<CharacterComponent> list)
        {
            // RemoveAll keeps the order of the remaining entries and compacts the list in one
            // pass.
            list.RemoveAll(character => character == null || character.Destroyed);
        }

        public static void ClearDestroyedObjects(this List<IFactionVisible> list)
        {
            list.RemoveAll(factionVisible => factionVisible == null || factionVisible.GameObject == null || factionVisible.GameObject.Destroyed);
        }
    }
}
