using Ixtarex.Engine;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.Physics;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using Math = System.Math;

namespace Game
{
/// <summary>
/// This component will load the visual character and apply it onto the skeleton.
/// </summary>
[ScriptableAttribute]
class VisualCharacterLoaderComponent : Component
{
    #region member variables

    string templatePath;
    [FileName("*.tx", "*.*")]
    public string TemplatePath
    {
        set
        {
            templatePath = value;
        }
    }

    float animationScale;
    public float AnimationScale
    {
        set
        {
            animationScale = value;
        }
    }

    float rigScale;
    public float RigScale
    {
        set
        {
            rigScale = value;
        }
    }

    public float EffectiveScale { get; }

    float visualScaleFactor = 1;
    /// <summary>
    /// The player's visual scale factor: the visual's scale is this over 0.6 times the rig scale,
    /// capped by the base scale. 1 unless the template sets it.
    /// </summary>
    public float VisualScaleFactor
    {
        get { return visualScaleFactor; }
        set
        {
            visualScaleFactor = value;
        }
    }

    Vector3 visualOffset = Vector3.Zero;
    public Vector3 VisualOffset
    {
        set
        {
            visualOffset = value;

            UpdateVisualPosition();
        }
    }

    bool hasLowEndVersion = true;
    public bool HasLowEndVersion
    {
        set
        {
            hasLowEndVersion = value;
        }
    }

    bool lodOnlyOnLowEnd = false;
    public bool LODOnlyOnLowEnd
    {
        set
        {
            lodOnlyOnLowEnd = value;
        }
    }

    bool hasChinaVersion = true;
    public bool HasChinaVersion
    {
        set
        {
            hasChinaVersion = value;
        }
    }

    bool useCharacterRole = false;
    public bool UseCharacterRole
    {
        set
        {
            useCharacterRole = value;
        }
    }

    GameObject visual;
    [ScriptableAttribute]
    [TemplateIgnore(true)]
    [Browsable(false)]
    public GameObject Visual
    {
        get { return visual; }
        private set { visual = value; }
    }

    MaterialComponent[] materials;
    [TemplateIgnore(true)]
    [Browsable(false)]
    public MaterialComponent[] Materials
    {
        get { return materials; }
        private set { materials = value; }
    }

    MeshComponent[] meshes;
    public MeshComponent[] Meshes
    {
        get { return meshes; }
        private set { meshes = value; }
    }

    public bool CanUseGPUSkinning;
    public static bool UseGPUSkinning = false;
    public static int MaxBones = 32;
    MorphemeComponent morpheme;
    CharacterBaseScaleComponent baseCharacterScale;
    SkinInterpolatorComponent skinInterpolator;
    CharacterPoolComponent characterPool;

    #endregion
    
    #region member methods

    /// <summary>
    /// Caches the sibling components once. Any of them may be missing, and later code checks each
    /// one for null before using it.
    /// </summary>
    protected override void OnCreate()
    {
        morpheme = GameObject.GetComponent<MorphemeComponent>();
        
        baseCharacterScale = GameObject.GetComponent<CharacterBaseScaleComponent>();

        skinInterpolator = GameObject.GetComponent<SkinInterpolatorComponent>();

        characterPool = GameObject.GetComponent<CharacterPoolComponent>();
    }

    public override void OnStart()
    {
        UpdateVisualPosition();

        // The visual is built here only when a template path is set and no CharacterPool component
        // is present.
        if (string.IsNullOrEmpty(templatePath) == false && characterPool == null)
        {

            CreateVisualCharacter();

            UpdateVisualPosition();

            // This must come after CreateVisualCharacter, because meshes are cached there. The
            // call does nothing while meshes is null.
            SetComputeBoundingBoxFromBones(true);
        }
    }

    public override void OnStop()
    {
        SetComputeBoundingBoxFromBones(false);
    }

    private void CreateVisualCharacter()
    {
        // The visual is created under this object's parent, not under this object. On failure it
        // returns early and leaves materials and meshes null.
        visual = InstantiateTemplate(templatePath, GameObject.Parent);

        if (visual == null)
            return;

        visual.Name = "Visual Character";

        CharacterComponent character = GameObject.GetComponent<CharacterComponent>();

        var skinComponent = visual.GetComponent<CharacterMOBASkinComponent>();

        if (skinComponent != null)
        {
            skinComponent.Character = character;
        }

        // The visual is deactivated before its owner and subspace are assigned.
        visual.Enabled = false;

        Visual = visual;

        if (character != null)
        {
            character.PlayerVisual = visual;
        }

        var visComp = GameObject.GetComponent<VisibilityComponent>();

        if (visComp != null)
        {
            // When this object has a VisibilityComponent, the visual is expected to have one as
            // well.
            Visual.GetComponent<VisibilityComponent>().SetVideoMemoryObject(visComp);
        }


        // Cache the materials.
        materials = Visual.GetComponentsInChildren<MaterialComponent>().ToArray();

        meshes = Visual.GetComponentsInChildren<MeshComponent>().ToArray();

        // Use the rig scale if we are using it instead of the animation scale.
        float morphemeScale = morpheme != null ? rigScale : animationScale;
        // The scale is min(factor / (0.6 * rig scale), reference scale), and the factor counts as
        // 1 while Time.scale is 0. For example, a factor of 1 and a rig scale of 1 give about
        // 1.667, which a reference scale of 1 caps to 1. A rig scale of 2 gives about 0.833, which
        // stays under the cap.
        float localTargetScale = Math.Min(((World.TimeSpeed == 0 ? 1 : visualScaleFactor) / (0.6f * morphemeScale)), ((baseCharacterScale != null) ? baseCharacterScale.BaseScale : 1));

        visual.LocalScale = new Ixtarex.Engine.Vector3(localTargetScale, localTargetScale, localTargetScale);
    }

    /// <summary>
    /// Loads the visual of that template onto the character in place of the one it has, shown
    /// when enable is set; lod0Loaded runs once it is loaded. Nothing is loaded once ct is
    /// cancelled.
    /// </summary>
    public System.Threading.Tasks.Task LoadVisual(string path, bool enable, System.Threading.CancellationToken ct, Action lod0Loaded = null)
    {
        if (ct.IsCancellationRequested)
            return System.Threading.Tasks.Task.CompletedTask;

        visual?.Destroy();
        templatePath = path;
        CreateVisualCharacter();
        UpdateVisualPosition();
        SetComputeBoundingBoxFromBones(true);

        if (visual != null)
            visual.Enabled = enable;
        lod0Loaded?.Invoke();
        return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// The first mesh of the loaded visual; null while none is loaded.
    /// </summary>
    public MeshComponent Mesh
    {
        get { return meshes?.FirstOrDefault(); }
    }

    /// <summary>
    /// Instantiates the template found at the given data path under the parent, or returns null
    /// when no such data file exists.
    /// </summary>
    private GameObject InstantiateTemplate(string path, GameObject parent)
    {
        string file = GameApplication.FindDataFile(path);
        if (file == null)
            return null;
        using (var stream = System.IO.File.OpenRead(file))
            return World.Instantiate(World.ReadTemplate(stream, file), parent);
    }

    private void SetComputeBoundingBoxFromBones(bool value)
    {
        if (meshes == null)
            return;

        for (int i = 0; i < meshes.Length; ++i)
        {
            meshes[i].SetComputeBoundingBoxFromBones(value);
        }
    }

    private void EnableGPUSkinning()
    {
        // Requires the per-instance flag, the static flag and a MaxBones of 40 or less.
        if (CanUseGPUSkinning && UseGPUSkinning && MaxBones <= 40)
        {
            // Interpolation is restarted so it picks up the skinning switch.
            if(skinInterpolator != null)
            {
                skinInterpolator.OnStart();
            }
        }
    }
    
    /// <summary>
    /// This method will be called from the visuals if they can use material overriding hardware.
    /// </summary>
    public void ApplyCharacterSkin()
    {
        if (hasChinaVersion == false || hasLowEndVersion == false)
        {
            bool value = false;

            CharacterComponent character = GameObject.GetComponent<CharacterComponent>();

            for (int i = 0; i < meshes.Length; ++i)
            {
                value = false;

                if (hasChinaVersion == false)
                {
                    value = meshes[i].DisableRenderChina;
                }

                if (hasLowEndVersion == false)
                {
                    value = value || meshes[i].DisableRenderLowEnd;

                    if (lodOnlyOnLowEnd)
                    {
                        // The graphics quality is checked only when there is no low-end version
                        // and lodOnlyOnLowEnd is set. A quality of 0 or lower hides the mesh.
                        value = value || (Application.GraphicsQuality <= 0);
                    }
                }

                meshes[i].Enabled = !value;
            }

            var fxComponent = visual.GetComponent<CharacterFXComponent>();
            foreach (var x in fxComponent.GameObject.Components.OfType<CharacterFXComponent>().ToArray()) {
                if (value)
                {
                    fxComponent.GameObject.RemoveComponent(x);
                }              
            }

            foreach (var skinComponent in visual.GetComponentsInChildren<CharacterMOBASkinComponent>(false))
            {
                skinComponent.UpdateMaterial(!value);
            }
        }

        if (useCharacterRole)
        {
            // The role falls back to None when there is no character. The skin type is Human.
            var characterRole = CharacterRole.None;

            var character = GameObject.GetComponent<CharacterComponent>();

            if (character != null)
                characterRole = character.Role;

            var skinType = MOBASkinType.Human;

            foreach (var x in visual.GetComponentsInChildren<CharacterMOBASkinComponent>(false).ToArray()) x.ReApply(skinType, false, false, characterRole);

            var markers = visual.GetComponentsInChildren<SkillMarkerComponent>();

            foreach (var marker in markers)
            {
                marker.Skin = skinType;

                marker.ApplySkin(skinType, characterRole);

                // A marker with no VisibilityComponent is deactivated once the visual's mesh is
                // processed. If the visual has no MeshComponent, nothing deactivates it.
                if (marker.GetComponent<VisibilityComponent>() == null && marker.GameObject.GetComponent<VisibilityComponent>() == null)
                {
                    if (visual.GetComponent<MeshComponent>() != null) marker.Enabled = false;                                  
                }

                // For some reason half of the marker had the mesh enabled but was invisible. This is supposed to fix it.
                else
                {
                    var markerMesh = marker.mesh;

                    var markerVisibility = marker.GameObject.GetComponent<VisibilityComponent>();
                markerMesh.Enabled = marker.renderMesh;                   
                    if (markerVisibility != null)
                    {
                        markerMesh.Enabled = markerVisibility.IsVisible;
                    }
                    else
                    {
                        markerMesh.Enabled = true;
                    }

                                    
                }
            }
        }


        // GPU skinning is enabled last, after the skins and markers have been reapplied.
        EnableGPUSkinning();
    }

    /// <summary>
    /// The animations the character use may require it to be moved up or down.
    /// This method will reset the visual to the required configuration.
    /// </summary>
    public void UpdateVisualPosition(bool resetDynamicJoints = false)
    {
        // Does nothing until the visual exists. Because the VisualOffset setter calls this, an
        // offset set earlier takes effect when OnStart calls it again.
        if (visual == null)
            return;

        visual.WorldPosition = visualOffset;
    }
    #endregion
}
}
