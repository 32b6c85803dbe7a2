/*
 * Saves and restores the COLOR0 vertex values of every mesh under the world root in a file named
 * after the level and the light manager's current rig, so each rig can have its own bake. Save
 * writes one section per mesh, keyed by its scene node in hex, with nested sections per surface.
 * Load looks for that file under GameData/bakes, then vertex_bakes, and copies the values back
 * into the surface buffers. Choosing a cinematic clip queues the cinematic's object as the
 * manager's rig, clears the meshes' baked flags and plays the clip from time 0. While running, the
 * meshes under this object are marked as baked every tenth rendered frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Aspects;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;

namespace Game
{
    [Component("Lighting/Vertex Light Baker")]
    public class VertexLightBakerComponent : Component, IBakeable
    {
        /// <summary>
        /// Filled by SetAllGameObjectsEnable with an object and all its descendants;
        /// RestoreGameObjectsEnableState enables each of them.
        /// </summary>
        List<GameObject> GameObjectsToDisable = new List<GameObject>();

        /// <summary>
        /// When true, the level-name prefix is dropped: a level "Harbor" with rig "Dusk" uses
        /// "Dusk.bin" instead of "Harbor_Dusk.bin".
        /// </summary>
        private bool useBaseFileName = false;
        public bool UseBaseFileName
        {
            set
            {
                useBaseFileName = value;
            }
        }

        public bool IsDirty
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Bake and Save run the same save; the Verb attribute labels this method "Save".
        /// </summary>
        [Verb("Save")]
        public void Bake()
        {
            SaveVertexColors();
        }

        private float m_maxLightIntensity;

        [Category("003.LightRig")]
        public float MaxLightIntensity
        {
            set
            {
                m_maxLightIntensity = value;
            }
        }


        /// <summary>
        /// Does nothing without a light manager or when the rig is unchanged. Otherwise the manager
        /// only queues the rig until its next update, while the meshes' baked flags are cleared at
        /// once.
        /// </summary>
        GameObject ActiveLightRig
        {
            set
            {
                LightManagerGameComponent lightManager = World.Root.GetComponentsInChildren<LightManagerGameComponent>(true).FirstOrDefault();
                if (lightManager == null || value == lightManager.currentlyActiveLightRig)
                    return;

                lightManager.ActiveLightRig = value;

                //Refreshing vertex colors is needed after changing the dynamic/active light rig
                RefreshVertexColors();
            }
        }

        [Category("003.Baking Cinematic")]
        [Choice("CinematicClips")]
        public CinClip CurrentBakingClip
        {
            // The choice is stored before the check, so choosing "None" is stored as well.
            set
            {
                currentBakingClip = value;
                // The "None" entry has a null Cin, so choosing it restores the recorded enable
                // states. The value itself must not be null.
                if (value.Cin == null || value.Clip == "")
                {
                    RestoreGameObjectsEnableState();
                    return;
                }

                // The cinematic's own game object is queued as the light rig.
                ActiveLightRig = value.Cin.GameObject;

                value.Cin.Play(value.Clip);
                // The clip is put at time 0.
                value.Cin.Time = 0;
            }
        }

        CinClip currentBakingClip;

        /// <summary>
        /// Keys read "cinematic : clip : A begin : B end", for example "Intro : Pan : A 0 : B 5";
        /// when two clips give the same key, the first one is kept.
        /// </summary>
        public Dictionary<string, CinClip> CinematicClips
        {
            get
            {
                Dictionary<string, CinClip> dict = new Dictionary<string, CinClip>();

                // make sure there is a "None" option
                dict.Add("None", new CinClip());

                foreach (CinematicComponent cin in World.Root.GetComponentsInChildren<CinematicComponent>(true))
                {
                    if (cin == null) continue;

                    foreach (Clip clipData in cin.Clips)
                    {
                        CinClip clip = new CinClip(cin, clipData.Name);
                        string name = cin.Name + " : " + clipData.Name + " : A " + clipData.TimeBegin + " : B " + clipData.TimeEnd;
                        if (dict.ContainsKey(name) == false)
                            dict.Add(name, clip);
                    }
                }

                return dict;
            }
        }


        static readonly int FileVersion;

        public VertexLightBakerComponent()
        {
        }

        protected override void OnCreate()
        {
        }

        /// <summary>
        /// Adds one end-of-render handler per mesh under this object, so with three meshes
        /// InitMeshVertexColor runs three times on frames 10, 20 and so on.
        /// </summary>
        public override void OnStart()
        {
            GameObject.GetComponentsInChildren<MeshComponent>(true).ToList().ForEach(m =>
                World.OnEndRender_Event += () =>
                {
                    if (World.TotalFrames % 10 == 0)
                        InitMeshVertexColor();
                });
            LoadVertexColors();
        }

        public override void OnStop()
        {
            RestoreGameObjectsEnableState();
        }

        /// <summary>
        /// Marks every mesh under this object as baked; RefreshVertexColors clears the flag across
        /// the whole root.
        /// </summary>
        void InitMeshVertexColor()
        {
            GameObject.GetComponentsInChildren<MeshComponent>(true).ToList().ForEach(m =>
            {
                m.hasBeenOrIsBakedForCinematic = true;
            });
        }

        public void Save()
        {
            SaveVertexColors();
        }

        [Verb("Load")]
        public void Load()
        {
            LoadVertexColors();
        }

        /// <summary>
        /// With no root, nothing is written. The directory is created if missing, and the file name
        /// follows useBaseFileName and the current rig, or "NONE" without one.
        /// </summary>
        public void SaveVertexColors()
        {
            if (World.Root == null)
                return;

            GameObject activeLightRig = World.Root.GetComponentsInChildren<LightManagerGameComponent>(true).FirstOrDefault()?.currentlyActiveLightRig;

            // Save writes under vertex_bakes, while Load prefers GameData/bakes and uses
            // vertex_bakes only when no file is found there.
            string filePath = Environment.CurrentDirectory + "/vertex_bakes";

            System.IO.Directory.CreateDirectory(filePath);

            filePath += System.IO.Path.AltDirectorySeparatorChar + (!useBaseFileName ? World.Root.Name + "_" : "") + (activeLightRig != null ? activeLightRig.Name : "NONE") + ".bin";

            Log.Info("[4FD4E3] Saving VertexColors to " + filePath);

            using (OutFile file = new OutFile(filePath))
            {
                World.Root.GetComponentsInChildren<MeshComponent>(true).ToList().ForEach(mesh =>
                {
                    SerializableHandle<MeshData> meshData = mesh.Mesh;
                    // Section names use the scene node in uppercase hex; Load must build identical
                    // names to find each mesh.
                    file.StartSection("mesh_" + mesh.SceneNode.ToString("X"));
                    file.StartSection("srf");

                    int srfCount = meshData.Data.SurfaceCount;
                    for (uint i = 0; i < srfCount; ++i)
                    {
                        SurfaceData s = meshData.Data.GetSurface(i);
                        file.StartSection("srf_" + i);
                        file.Write(VertexFormat.COLOR0);
                        file.Write(" ");
                        for (uint j = 0; j < s.VertexCount; ++j)
                        {
                            // Each vertex's stored value is the first four bytes of its stride:
                            // with a stride of 32, vertex 3 is read at byte 96.
                            var b = s.GetBuffer(VertexFormat.COLOR0);
                            file.Write((BitConverter.ToUInt32(b, (int)(j * s.GetVertexFormatSize() + 0))));
                            file.Write(" ");
                        }
                        file.EndSection("srf_" + i);
                    }
                    file.EndSection("srf");
                    file.EndSection("mesh_" + mesh.SceneNode.ToString("X"));
                });
            }
        }

        /// <summary>
        /// Builds the same file name as SaveVertexColors, then checks the new location and the old
        /// one.
        /// </summary>
        public void LoadVertexColors()
        {
            GameObject activeLightRig = World.Root.GetComponentsInChildren<LightManagerGameComponent>(true).FirstOrDefault()?.currentlyActiveLightRig;

            string oldPath = Environment.CurrentDirectory + "/vertex_bakes/";
            string filePath = Environment.CurrentDirectory + "/GameData/bakes/";
            string fileName = !useBaseFileName ? World.Root.Name + "_" : "";
            if (activeLightRig != null)
                fileName += activeLightRig.Name + ".bin";
            else
                fileName += "NONE.bin";

            filePath += fileName;
            oldPath += fileName;
            // With neither file present, only a log line is written and the buffers are left as
            // they are.
            if (System.IO.File.Exists(filePath) == false && System.IO.File.Exists(oldPath) == false)
            {
                Log.Info("[E2F315]Missing vertex color data for " + fileName);
                return;
            }

            
            // When both files exist, the GameData/bakes copy is used.
            if(System.IO.File.Exists(filePath) == false)
            {
                if(System.IO.File.Exists(oldPath) == true)
                {
                    Log.Info("[E2F315]Loading vertex color data from OLD LOCATION for ");
                    filePath = oldPath;
                }
            }

            Log.Info("[1F7415]Loaded vertex color data for " + activeLightRig?.Name);

            using (InFile file = new InFile("file://" + filePath))
            {
                // Two integers come before the mesh sections; the second is logged as the mesh
                // count.
                int version = file.ReadInt();
                Log.Info("mesh count: " + file.ReadInt());
                World.Root.GetComponentsInChildren<MeshComponent>(true).ToList().ForEach(mesh =>
                {
                    SerializableHandle<MeshData> meshData = mesh.Mesh;
                    file.StartSection("mesh_" + mesh.SceneNode.ToString("X"));
                    file.StartSection("srf");

                    int srfCount = meshData.Data.SurfaceCount;
                    for (uint i = 0; i < srfCount; ++i)
                    {
                        SurfaceData s = meshData.Data.GetSurface(i);
                        file.StartSection("srf_" + i);
                        // A surface stored in another format stops reading this mesh's surfaces;
                        // the srf and mesh sections are still ended.
                        if (file.ReadVertexFormat() != VertexFormat.COLOR0)
                        {
                            Log.Info("[E8F315]FILE SAVED WITH TEXCOORD0! Save and reload the file to convert it to new format.");
                            break;
                        }
                        // Reads four bytes per vertex into the COLOR0 buffer at the same offset
                        // Save read them from.
                        for (uint j = 0; j < s.VertexCount; ++j)
                            file.Read(s.GetBuffer(VertexFormat.COLOR0), (int)(j * s.GetVertexFormatSize() + 0), sizeof(uint));
                        file.EndSection("srf_" + i);
                    }
                    file.EndSection("srf");
                    file.EndSection("mesh_" + mesh.SceneNode.ToString("X"));
                });
            }

            
        }

        /// <summary>
        /// Records the object and then its descendants depth-first without changing their Enabled
        /// state.
        /// </summary>
        void SetAllGameObjectsEnable(GameObject obj)
        {
            GameObjectsToDisable.Add(obj);

            foreach (GameObject child in obj.Children)
            {
                SetAllGameObjectsEnable(child);
            }
        }

        void RestoreGameObjectsEnableState()
        {
            // The list is never cleared, so later calls restore the same objects again. Leaf
            // objects and the others are enabled again alike.
            foreach (GameObject g in GameObjectsToDisable)
            {
                if (g.Children.Count() == 0)
                {
                    g.Enabled = true;
                    continue;
                }
                g.Enabled = true;
            }
        }

        /// <summary>
        /// Clears the baked flag on every mesh under the root; for meshes under this object,
        /// InitMeshVertexColor sets it again on a later tenth frame.
        /// </summary>
        void RefreshVertexColors()
        {
            if (World.Root == null)
                return;
            World.Root.GetComponentsInChildren<MeshComponent>(true).ToList().ForEach(mesh => mesh.hasBeenOrIsBakedForCinematic = false);

        }

        /// <summary>
        /// Pairs a cinematic with one clip name; the default instance, with Cin null, is the "None"
        /// choice.
        /// </summary>
        public class CinClip
        {
            public CinematicComponent Cin;
            public string Clip;

            public CinClip()
            {
            }

            public CinClip(CinematicComponent cin, string clip)
            {
                Cin = cin;
                Clip = clip;
            }
        }
    }
}
