/*
 * Reads the "Meta/AdventureMapTable" database into a list of AdventureMapData, one per subtable
 * that has rows. Each map carries 30 AdventureMapNodeData entries and their parsed
 * AdventureMapNodeAssetData records. OnCreate attaches AdventureMapDatabaseChanged to the loader
 * and then calls it once directly, and that handler clears the list and rebuilds it from the first
 * row of each subtable. For each node number it calls AddMissionData for the node_N columns and
 * then AddMissionAssetData, which splits the missionAsset_N text on ';' and spaces and maps words
 * to enums. The three data classes expose setters only and are filled by these methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
	//===================================
    public class AdventureMapNodeAssetData
    {
        /// <summary>
        /// Chosen by the first space-separated field of an asset entry. Unknown words fall back to
        /// ChampionPortrait.
        /// </summary>
        public enum NodeAssetCategory
        {
            /// <summary>
            /// As the first member it has value 0, so default(NodeAssetCategory) in _assetType is
            /// the same value as the parse fallback.
            /// </summary>
            ChampionPortrait,
            BossPortrait,
            ChampionCharacter,
            IconImage,
            VFX,
        }

        /// <summary>
        /// Chosen by the fourth field, "2d" or "3d". Anything else gives Graphic2D.
        /// </summary>
        public enum NodeAssetGraphic
        {
            /// <summary>
            /// Value 0, so the field default and the parse fallback agree on Graphic2D.
            /// </summary>
            Graphic2D,
            Graphic3D
        }

        /// <summary>
        /// Chosen by the second field: "completed", "unlocked" or "locked". Anything else gives
        /// Completed.
        /// </summary>
        public enum NodeAssetTrigger
        {
            /// <summary>
            /// Value 0, the same as default(NodeAssetTrigger) and the parse fallback.
            /// </summary>
            Completed,
            Unlocked,
            Locked
        }

        /// <summary>
        /// Write-only holder filled by AddMissionAssetData. Every value comes from one
        /// space-separated entry of a missionAsset_N cell.
        /// </summary>
        NodeAssetGraphic _graphicType = default(NodeAssetGraphic);
        NodeAssetCategory _assetType = default(NodeAssetCategory);
        NodeAssetTrigger _conditionType = default(NodeAssetTrigger);
        Difficulty _difficultyType = default(Difficulty);
        /// <summary>
        /// Offsets, scale and rotations hold the floats of fields 4 to 8 as parsed, with no range
        /// check or unit conversion applied here.
        /// </summary>
        float _offsetX = default(float);
        float _offsetY = default(float);
        float _scale = default(float);
        float _rotationX = default(float);
        float _rotationY = default(float);
        /// <summary>
        /// Field 9 of the entry, kept as the raw token, so it never contains a space.
        /// </summary>
        string _assetPath = default(string);
        bool _isOnIcon = default(bool);
        bool _animationLoop = default(bool);

        /// <summary>
        /// AddMissionAssetData calls all twelve setters for each asset it keeps, so no field of a
        /// stored asset keeps its default by omission. A default value here means the entry itself
        /// produced it.
        /// </summary>
        public AdventureMapNodeAssetData.NodeAssetGraphic GraphicType { set { _graphicType = value; } }

        public AdventureMapNodeAssetData.NodeAssetCategory AssetType { set { _assetType = value; } }

        public AdventureMapNodeAssetData.NodeAssetTrigger ConditionType { set { _conditionType = value; } }

        public Difficulty DifficultyType { set { _difficultyType = value; } }

        public float OffsetX { set { _offsetX = value; } }

        public float OffsetY { set { _offsetY = value; } }

        public float Scale { set { _scale = value; } }

        public float RotationX { set { _rotationX = value; } }

        public float RotationY { set { _rotationY = value; } }

        public string AssetPath { set { _assetPath = value; } }

        public bool IsOnIcon { set { _isOnIcon = value; } }

        public bool AnimationLoop { set { _animationLoop = value; } }
    }

    /// <summary>
    /// One node of a map, filled from the node_N columns of the map's first row.
    /// </summary>
    public class AdventureMapNodeData
    {
        /// <summary>
        /// Each string field holds a raw cell value, and no image name or string id is checked or
        /// resolved here.
        /// </summary>
        string _mission = default(string);
        float _x = default(float);
        float _y = default(float);
        float _bezierX = default(float);
        float _bezierY = default(float);
        /// <summary>
        /// Read from the node_N_num column, and nothing ties it to N, the column number the node
        /// was built from.
        /// </summary>
        int _nodeNum = default(int);
        string _nodeOnImg = default(string);
        string _nodeOffImg = default(string);
        string _nodeUpperImg = default(string);
        string _nodeColor = default(string);
        string _missionImg = default(string);
        string _assetsName = default(string);
        string _nodeNameStrID = default(string);
        string _nodeDescStrID = default(string);
        /// <summary>
        /// Starts as an empty list set by the loader and is then replaced by the list
        /// AddMissionAssetData builds, which is empty when the cell holds no ';'.
        /// </summary>
        List<AdventureMapNodeAssetData> _nodeAssets = default(List<AdventureMapNodeAssetData>);

        /// <summary>
        /// Each setter of this class is called for every node: fourteen in AddMissionData, and
        /// NodeAssets both in the loader and in AddMissionAssetData.
        /// </summary>
        public string Mission { set { _mission = value; } }

        public float X { set { _x = value; } }

        public float Y { set { _y = value; } }

        public float BezierX { set { _bezierX = value; } }

        public float BezierY { set { _bezierY = value; } }

        public int NodeNum { set { _nodeNum = value; } }

        public string NodeOnImg { set { _nodeOnImg = value; } }

        public string NodeOffImg { set { _nodeOffImg = value; } }

        public string NodeUpperImg { set { _nodeUpperImg = value; } }

        public string NodeColor { set { _nodeColor = value; } }

        public string MissionImg { set { _missionImg = value; } }

        public string AssetsName { set { _assetsName = value; } }

        public string NodeNameStrID { set { _nodeNameStrID = value; } }

        public string NodeDescStrID { set { _nodeDescStrID = value; } }

        public List<AdventureMapNodeAssetData> NodeAssets { set { _nodeAssets = value; } }
    }

    /// <summary>
    /// One adventure map per database subtable. Fields keep their defaults unless the subtable's
    /// first row sets them.
    /// </summary>
    public class AdventureMapData
    {
        /// <summary>
        /// Each field takes a cell of the subtable's first row, and some column names differ from
        /// the field names, such as story_str for _scenarioStrID and ad_ribbon_title for
        /// _adsTitleStrID.
        /// </summary>
        string _scenario = default(string);
        string _nodesName = default(string);
        /// <summary>
        /// Set just before the map is added to the list, so every stored map has a node list with
        /// one entry per column number from 1 to 30.
        /// </summary>
        List<AdventureMapNodeData> _mapNodes = default(List<AdventureMapNodeData>);
        float _pathOffsetX = default(float);
        float _pathOffsetY = default(float);
        string _pathOnImg = default(string);
        string _pathOffImg = default(string);
        string _backgroundImg = default(string);
        string _scenarioStrID = default(string);
        float _adsOffsetX = default(float);
        float _adsOffsetY = default(float);
        string _adsCharacter = default(string);
        string _adsTitleStrID = default(string);
        string _adsSubTitleStrID = default(string);

        string[] _tutoVersionTokens = new string[] { "1.0.1" };
        string _exclusiveTutoVersion = default(string);

        /// <summary>
        /// Each setter here is called at most once per load, from a column of the first row in
        /// AdventureMapDatabaseChanged, and ExclusiveTutoVersion is the only one set conditionally.
        /// </summary>
        public string Scenario { set { _scenario = value; } }

        public string NodesName { set { _nodesName = value; } }

        public List<AdventureMapNodeData> MapNodes { set { _mapNodes = value; } }

        public float PathOffsetX { set { _pathOffsetX = value; } }

        public float PathOffsetY { set { _pathOffsetY = value; } }

        public string PathOnImg { set { _pathOnImg = value; } }

        public string PathOffImg { set { _pathOffImg = value; } }

        public string BackgroundImg { set { _backgroundImg = value; } }

        public string ScenarioStrID { set { _scenarioStrID = value; } }

        public float AdsOffsetX { set { _adsOffsetX = value; } }

        public float AdsOffsetY { set { _adsOffsetY = value; } }

        public string AdsCharacter { set { _adsCharacter = value; } }

        public string AdsTitleStrID { set { _adsTitleStrID = value; } }

        public string AdsSubTitleStrID { set { _adsSubTitleStrID = value; } }

        /// <summary>
        /// Never set, and so null, when the row's exclusive_tuto_version cell is nil.
        /// </summary>
        public string ExclusiveTutoVersion { set { _exclusiveTutoVersion = value; } }
    }

    //===================================
    [KeepInHeadlessMode(false)]
    [Component("Meta/AdventureMapTable")]
    public class AdventureMapComponent : Component, IFastAccess
    {
        /// <summary>
        /// Rebuilt on each database change. It holds only maps whose subtable had at least one row.
        /// </summary>
        List<AdventureMapData> _adventureMapDataList = new List<AdventureMapData>();
        /// <summary>
        /// Created in OnCreate and read again by OnDestroy to reach the loaded database.
        /// </summary>
        DatabaseLoader adventureMapDatabaseLoader;

        protected override void OnCreate()
        {
            // The loader callback handles later changes. The direct call covers a database that is
            // already loaded, and null is handled inside.
            adventureMapDatabaseLoader = new DatabaseLoader();
            // Subscribing before Load means a TablesChanged raised while Load runs already finds
            // the handler attached.
            adventureMapDatabaseLoader.TablesChanged += AdventureMapDatabaseChanged;
            adventureMapDatabaseLoader.Load("Meta/AdventureMapTable", World);
            // If Load has already raised the event, the handler runs twice in a row. That is
            // harmless, because each run clears the list before refilling it.
            AdventureMapDatabaseChanged(adventureMapDatabaseLoader.Database);
        }

        protected override void OnDestroy()
        {
            // The loader reference is dropped only when a database was found and released. With
            // none, it is kept.
            Database adventureMapDatabase = adventureMapDatabaseLoader.Database;
            // The check uses the loader's current Database, so if loading never produced one,
            // nothing is released.
            if (adventureMapDatabase != null)
            {
                adventureMapDatabase.ReleaseAndUnloadData();
                adventureMapDatabaseLoader = null;
            }
        }

        /// <summary>
        /// Rebuilds _adventureMapDataList in the order the SubTables collection enumerates its
        /// entries. Subtable keys are never stored, so a map can only be found by its list
        /// position.
        /// </summary>
        void AdventureMapDatabaseChanged(Database database)
        {
            // A null database, or one without subtables, leaves the previous list untouched,
            // because the Clear below is inside this check. Otherwise the list is rebuilt, so a
            // reload never duplicates maps.
            if (database != null && database.SubTables != null)
            {
                // Take the most overload settings from the table db_mission_ui_settings
                _adventureMapDataList.Clear();
                foreach (var subTableKeyValue in database.SubTables)
                {
                    // Created before the subtable checks, so for a skipped subtable it is simply
                    // discarded.
                    AdventureMapData missionUISettingsData = new AdventureMapData();
                    Database.SubTable subTable = subTableKeyValue.Value;
                    // A subtable that is null, has no rows list or has zero rows adds nothing. The
                    // list can therefore hold fewer maps than there are subtables.
                    if (subTable != null && subTable.Rows != null)
                    {
                        if (subTable.Rows.Count > 0)
                        {
                            // Only the first row is read. Extra rows in a subtable are ignored.
                            Database.SubTable.Row row = subTable.Rows[0];
                            
                            // scenario id for the ads on the home screen
                            missionUISettingsData.Scenario = row["scenario"];
                            // The key here is camel case, unlike the snake_case keys of the other
                            // columns.
                            missionUISettingsData.NodesName = row["nodesName"];

                            // map position and bg settings
                            missionUISettingsData.PathOffsetX = row["path_offset_x"];
                            // Cells are assigned straight to float and string properties, which
                            // the language allows only through implicit conversions defined by the
                            // cell type.
                            missionUISettingsData.PathOffsetY = row["path_offset_y"];
                            missionUISettingsData.PathOnImg = row["path_on_img"];
                            missionUISettingsData.PathOffImg = row["path_off_img"];
                            missionUISettingsData.BackgroundImg = row["background_img"];
                            
                            // story title and image for the ads on the home screen
                            missionUISettingsData.ScenarioStrID = row["story_str"];
                            missionUISettingsData.AdsOffsetX = row["ad_character_offset_x"];
                            missionUISettingsData.AdsOffsetY = row["ad_character_offset_y"];
                            missionUISettingsData.AdsCharacter = row["ad_character"];
                            missionUISettingsData.AdsTitleStrID = row["ad_ribbon_title"];
                            missionUISettingsData.AdsSubTitleStrID = row["ad_stage_title"];
                            // This is the same row as row. Checking nil first leaves the property
                            // null when the column has no value.
                            if (!subTable.Rows[0].IsNil("exclusive_tuto_version"))
                            {
                                missionUISettingsData.ExclusiveTutoVersion = row["exclusive_tuto_version"];
                            }

                            // A fresh list per map, so maps never share a node list.
                            List<AdventureMapNodeData> missionNodesDataList = new List<AdventureMapNodeData>();

                            // Mission Data
                            string missionId;
                            // Declared once outside the loop and reassigned on every pass, so no
                            // value carries over between passes.
                            string missionAssetFileName;
                            AdventureMapNodeData missionNodeData;
                            // Only columns numbered 1 to 30 are looked up. Higher node numbers in
                            // the table are never read.
                            const int maxNode = 30;

                            // Nothing in this handler catches a parse exception. A malformed asset
                            // cell stops the rebuild, leaving only the maps finished before it in
                            // the list and dropping the current one.
                            for (int nodeIndex = 1; nodeIndex <= maxNode; nodeIndex++)
                            {
                                // Example: nodeIndex 7 gives the keys "node_7" and
                                // "missionAsset_7".
                                missionId = "node_" + nodeIndex.ToString();
                                missionAssetFileName = "missionAsset_" + nodeIndex.ToString();
                                // A fresh node on each pass, so nodes in the list never share
                                // state.
                                missionNodeData = new AdventureMapNodeData();
                                // Set before parsing so the node holds a non-null list from the
                                // start, and AddMissionAssetData then swaps in its own.
                                missionNodeData.NodeAssets = new List<AdventureMapNodeAssetData>();

                                // Cases 1 to 30 all call AddMissionData, then AddMissionAssetData,
                                // and append the node. The default is never reached, since
                                // nodeIndex stays within 1 to 30.
                                switch (nodeIndex)
                                {
                                    // Every case repeats these three calls unchanged, so a change
                                    // to how a node is built must be made in all 30 cases. No case
                                    // checks whether node_N has a value, so each map that loads
                                    // without an exception gets exactly 30 nodes.
                                    case 1:
                                        // The two calls write disjoint fields, AddMissionData the
                                        // node columns and AddMissionAssetData only NodeAssets,
                                        // and both return the instance they were given.
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        // Appending in loop order puts each node at its column
                                        // number minus one: node_1 at index 0, node_30 at index
                                        // 29.
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 2:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 3:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 4:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 5:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 6:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 7:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 8:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 9:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 10:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 11:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 12:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 13:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 14:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 15:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 16:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 17:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 18:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 19:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 20:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 21:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 22:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 23:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 24:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 25:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 26:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 27:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 28:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 29:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    case 30:
                                        missionNodeData = AddMissionData(row, missionId, missionAssetFileName, missionNodeData);
                                        missionNodeData = AddMissionAssetData(row, missionAssetFileName, missionNodeData);
                                        missionNodesDataList.Add(missionNodeData);
                                        break;

                                    default:
                                        break;
                                }
                            }

                            // Nodes keep loop order, so list position follows the column
                            // numbering, not the _num value.
                            missionUISettingsData.MapNodes = missionNodesDataList;
                            // Added only after all 30 nodes are built, so the list never holds a
                            // half-filled map.
                            _adventureMapDataList.Add(missionUISettingsData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the given node in place and returns the same instance. Every column it reads is
        /// keyed by the node prefix, except assets_name.
        /// </summary>
        AdventureMapNodeData AddMissionData(Database.SubTable.Row row, string missionId, string missionAssetFileName, AdventureMapNodeData missionNodeData)
        {
            // Example: if node_4 holds "m12", Mission becomes "m12/node_4/missionAsset_4".
            missionNodeData.Mission = row[missionId].ToString() + "/" + missionId + "/" + missionAssetFileName;
            // The _x, _y and _bezier cells become floats and the _num cell an int, through the
            // cell type's conversions.
            missionNodeData.X = row[missionId + "_x"];
            missionNodeData.Y = row[missionId + "_y"];
            missionNodeData.BezierX = row[missionId + "_bezier_x"];
            missionNodeData.BezierY = row[missionId + "_bezier_y"];
            missionNodeData.NodeNum = row[missionId + "_num"];
            missionNodeData.NodeUpperImg = row[missionId + "_upper_img"];
            // The on and off images come from node_N_key_on_img and node_N_key_off_img, whose key_
            // infix the property names lack.
            missionNodeData.NodeOnImg = row[missionId + "_key_on_img"];
            missionNodeData.NodeOffImg = row[missionId + "_key_off_img"];
            missionNodeData.NodeColor = row[missionId + "_color"];
            // Read from the shared row, so every node of one map gets the same value.
            missionNodeData.AssetsName = row["assets_name"];
            missionNodeData.MissionImg = row[missionId + "_mission_img"];
            missionNodeData.NodeNameStrID = row[missionId + "_mission_name_str"];
            missionNodeData.NodeDescStrID = row[missionId + "_mission_desc_str"];

            // The caller assigns this back to the same variable, and since it is the instance
            // passed in, that assignment changes nothing.
            return (missionNodeData);
        }

        /// <summary>
        /// Parses a missionAsset_N cell, where assets are separated by ';' and the fields of one
        /// asset by single spaces. It replaces any asset list already on the node.
        /// </summary>
        AdventureMapNodeData AddMissionAssetData(Database.SubTable.Row row, string missionAssetFileName, AdventureMapNodeData missionNodeData)
        {
            // decouple the assets
            List<string> missionRawAssetData = new List<string>(((string)row[missionAssetFileName]).Split(';'));
            // Example: "a;b;" splits into "a", "b" and "", and i runs over 0 and 1, so both assets
            // are read. "a;b" would give only "a".
            List<AdventureMapNodeAssetData> nodeAssets = new List<AdventureMapNodeAssetData>();
            // The loop stops before the last piece of the split. An asset is parsed only when a
            // ';' follows it.
            for (int i = 0; i < missionRawAssetData.Count - 1; i++)
            {
                // Slots written as "nil" are skipped rather than parsed.
                if (missionRawAssetData[i] == null || missionRawAssetData[i] == "nil")
                {
                    // The test compares the whole piece, so " nil" or "NIL" is not skipped and
                    // goes on to parsing.
                    continue;
                }

                // One new record per kept piece, added to nodeAssets only after every field has
                // parsed, so a throw midway leaves no partial record in the list.
                AdventureMapNodeAssetData nodeAssetData = new AdventureMapNodeAssetData();

                // A space right after a ';' also shifts the layout. The piece then starts with an
                // empty field, so the category falls back to ChampionPortrait and later indices
                // read the wrong tokens, which usually ends in a FormatException at the numeric
                // fields.
                AdventureMapNodeAssetData.NodeAssetCategory assetTypeData = AdventureMapNodeAssetData.NodeAssetCategory.ChampionPortrait;
                // Field layout: 0 category, 1 trigger, 2 difficulty, 3 graphic, 4 to 8 offset X,
                // offset Y, scale, rotation X, rotation Y, 9 path, 10 on-icon flag, 11 loop flag.
                // Fewer than 12 fields throws IndexOutOfRangeException. Double spaces create empty
                // fields that shift later positions.
                string assetTypeString = missionRawAssetData[i].Split(' ')[0];
                // Matching is exact and case-sensitive. "Vfx" silently becomes ChampionPortrait.
                switch (assetTypeString)
                {
                    case "portrait_champion":
                        assetTypeData = AdventureMapNodeAssetData.NodeAssetCategory.ChampionPortrait;
                        break;

                    case "portrait_boss":
                        assetTypeData = AdventureMapNodeAssetData.NodeAssetCategory.BossPortrait;
                        break;

                    case "character_champion":
                        assetTypeData = AdventureMapNodeAssetData.NodeAssetCategory.ChampionCharacter;
                        break;

                    case "image":
                        assetTypeData = AdventureMapNodeAssetData.NodeAssetCategory.IconImage;
                        break;

                    case "vfx":
                        assetTypeData = AdventureMapNodeAssetData.NodeAssetCategory.VFX;
                        break;

                    default:
                        assetTypeData = AdventureMapNodeAssetData.NodeAssetCategory.ChampionPortrait;
                        break;
                }

                AdventureMapNodeAssetData.NodeAssetGraphic graphicTypeData = AdventureMapNodeAssetData.NodeAssetGraphic.Graphic2D;
                // This is index 3. The trigger and difficulty come from indices 1 and 2 below.
                string graphicTypeString = missionRawAssetData[i].Split(' ')[3];
                switch (graphicTypeString)
                {
                    case "2d":
                        graphicTypeData = AdventureMapNodeAssetData.NodeAssetGraphic.Graphic2D;
                        break;

                    case "3d":
                        graphicTypeData = AdventureMapNodeAssetData.NodeAssetGraphic.Graphic3D;
                        break;

                    default:
                        graphicTypeData = AdventureMapNodeAssetData.NodeAssetGraphic.Graphic2D;
                        break;
                }

                AdventureMapNodeAssetData.NodeAssetTrigger conditionTypeData = AdventureMapNodeAssetData.NodeAssetTrigger.Completed;
                // Field 1 is read after field 3. The order of these lookups has no effect, because
                // each one splits the full piece again.
                string conditionTypeString = missionRawAssetData[i].Split(' ')[1];
                switch (conditionTypeString)
                {
                    case "completed":
                        conditionTypeData = AdventureMapNodeAssetData.NodeAssetTrigger.Completed;
                        break;

                    case "unlocked":
                        conditionTypeData = AdventureMapNodeAssetData.NodeAssetTrigger.Unlocked;
                        break;

                    case "locked":
                        conditionTypeData = AdventureMapNodeAssetData.NodeAssetTrigger.Locked;
                        break;

                    default:
                        conditionTypeData = AdventureMapNodeAssetData.NodeAssetTrigger.Completed;
                        break;
                }

                // Unknown difficulty words become normal, not story_easy.
                Difficulty difficultyTypeData = Difficulty.Normal;
                string difficultyTypeString = missionRawAssetData[i].Split(' ')[2];
                switch (difficultyTypeString)
                {
                    // story_easy and normal both give Difficulty.Normal, as does any unknown word,
                    // so these cannot be told apart after loading.
                    case "story_easy":
                        difficultyTypeData = Difficulty.Normal;
                        break;

                    case "normal":
                        difficultyTypeData = Difficulty.Normal;
                        break;

                    // The table words differ from the enum names: heroic gives Hard and legendary
                    // gives Hell.
                    case "heroic":
                        difficultyTypeData = Difficulty.Hard;
                        break;

                    case "legendary":
                        difficultyTypeData = Difficulty.Hell;
                        break;

                    default:
                        difficultyTypeData = Difficulty.Normal;
                        break;
                }

                // The invariant culture makes '.' the decimal mark whatever the device locale, and
                // a bad number throws FormatException. Example: "vfx unlocked heroic 3d 0.5 -10
                // 1.2 0 90 fx/glow true false" gives offset (0.5, -10), scale 1.2 and rotation (0,
                // 90).
                float offsetXData = Convert.ToSingle(missionRawAssetData[i].Split(' ')[4], CultureInfo.InvariantCulture);
                // Parsing also allows a leading sign, an exponent and ',' as a group separator, so
                // "1,5" loads as 15 rather than failing.
                float offsetYData = Convert.ToSingle(missionRawAssetData[i].Split(' ')[5], CultureInfo.InvariantCulture);
                float scaleData = Convert.ToSingle(missionRawAssetData[i].Split(' ')[6], CultureInfo.InvariantCulture);
                float rotationXData = Convert.ToSingle(missionRawAssetData[i].Split(' ')[7], CultureInfo.InvariantCulture);
                float rotationYData = Convert.ToSingle(missionRawAssetData[i].Split(' ')[8], CultureInfo.InvariantCulture);
                // The path cannot contain spaces, since a space would push the two flags into
                // later fields.
                string assetPathData = missionRawAssetData[i].Split(' ')[9].ToString();
                // Convert.ToBoolean accepts only "true" or "false", in any letter case. "1" or
                // "yes" throws FormatException.
                bool isOnIconData = Convert.ToBoolean(missionRawAssetData[i].Split(' ')[10]);
                // Field 11 is the last one read, so any tokens after it are ignored and extra
                // fields at the end of an entry are accepted without error.
                bool animationLoopData = Convert.ToBoolean(missionRawAssetData[i].Split(' ')[11]);

                // add to nodeData
                nodeAssetData.AssetType = assetTypeData;
                nodeAssetData.GraphicType = graphicTypeData;
                nodeAssetData.ConditionType = conditionTypeData;
                nodeAssetData.DifficultyType = difficultyTypeData;
                nodeAssetData.OffsetX = offsetXData;
                nodeAssetData.OffsetY = offsetYData;
                nodeAssetData.Scale = scaleData;
                nodeAssetData.RotationX = rotationXData;
                nodeAssetData.RotationY = rotationYData;
                nodeAssetData.AssetPath = assetPathData;
                nodeAssetData.IsOnIcon = isOnIconData;
                nodeAssetData.AnimationLoop = animationLoopData;
                nodeAssets.Add(nodeAssetData);
            }

            // Replaces the empty list that was set before the call.
            missionNodeData.NodeAssets = nodeAssets;
            // Returns the same node that was passed in, now holding the newly built asset list.
            return (missionNodeData);
        }

        /// <summary>
        /// No token is handled, so every value passed in is ignored.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The switch has no effect for any token: case 0 falls through to default, which only
            // breaks.
            switch (token)
            {
                case 0:
                default:
                    break;
            }
        }
    }
}
