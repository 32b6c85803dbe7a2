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

        var characterRoot = GameObject.GetComponent<ColliderComponent>();
        if (characterRoot != null)
        {
            characterRoot.AddFlag("NotProcessed");
        }


        // The visual is built here only when a template path is set and no CharacterPool component
        // is present.
        if (string.IsNullOrEmpty(templatePath) == false && characterPool == null)
        {

            CreateVisualCharacter();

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
        visual = Game.PrefabInstantiator.Instantiate(templatePath, GameObject.Parent);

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

        visual.GameObject = GameObject;

        // Set the visual to the correct subspace.
        visual.Subspace = GameObject.Subspace;

        Visual = visual;

        if (character != null)
        {
            character.SetVisualCharacter(visual);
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
        float morphemeScale = morpheme != null ? morpheme.RigScale : animationScale;
        // The scale is min(factor / (0.6 * rig scale), reference scale), and the factor counts as
        // 1 while Time.scale is 0. For example, a factor of 1 and a rig scale of 1 give about
        // 1.667, which a reference scale of 1 caps to 1. A rig scale of 2 gives about 0.833, which
        // stays under the cap.
        float localTargetScale = Math.Min(((Time.scale == 0 ? 1 : Game.Player.CurrentInstance.VisualScaleFactor) / (0.6f * morphemeScale)), ((baseCharacterScale != null) ? baseCharacterScale.ReferenceScale : 1));

        visual.Transform.SetScale(new Ixtarex.Engine.Vector3(localTargetScale, localTargetScale, localTargetScale));
    }

    private void SetComputeBoundingBoxFromBones(bool value)
    {
        if (meshes == null)
            return;

        for (int i = 0; i < meshes.Length; ++i)
        {
            meshes[i].ComputeBoundingBoxFromBones = value;
        }
    }

    private void EnableGPUSkinning()
    {
        // Requires the per-instance flag, the static flag and a MaxBones of 40 or less. Materials
        // must already be cached, which means the visual must exist.
        if (CanUseGPUSkinning && UseGPUSkinning && MaxBones <= 40)
        {
            for (int i = 0; i < Materials.Length; ++i)
            {
                Materials[i].EnableGPUSkinning();
            }

            var rigidBodySkinning = visual.GetComponent<RigidBodySkinningComponent>();
            if (rigidBodySkinning != null)
            {
                rigidBodySkinning.UseBonesIndicesLimiter = false;
                // Skinning and interpolation are restarted so they pick up the materials that were
                // just switched to GPU skinning.
                rigidBodySkinning.OnStart();
            }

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

                meshes[i].Renderable = !value;
            }

            var fxComponent = visual.GetComponent<CharacterFXComponent>();
            fxComponent.GameObject.ForEachComponent<CharacterFXComponent>((x) => {
                if (value)
                {
                    fxComponent.Remove(x);
                }              
            }, false);

            foreach (var skinComponent in visual.GetComponentsInChildren<CharacterMOBASkinComponent>(false))
            {
                skinComponent.UpdateMaterial(!value);
            }
        }

        if (useCharacterRole)
        {
            // The role falls back to Style1 when there is no character or it has no role. The skin
            // type is Minion when the visual has rigid body skinning, otherwise Human.
            var characterRole = CharacterRole.Style1;

            var character = GameObject.GetComponent<CharacterComponent>();

            if (character != null && character.Role != null)
                characterRole = character.Role.Value;

            var skinType = MOBASkinType.Human;

            if (visual.GetComponent<RigidBodySkinningComponent>() != null)
                skinType = MOBASkinType.Minion;

            visual.ForEachComponentInChildren<CharacterMOBASkinComponent>((x) => x.ReApply(skinType, false, false, characterRole), false);

            var markers = visual.GetComponentsInChildren<SkillMarkerComponent>();

            foreach (var marker in markers)
            {
                marker.Skin = skinType;

                marker.ApplySkin(skinType, characterRole);

                // A marker with no VisibilityComponent is deactivated once the visual's mesh is
                // processed. If the visual has no MeshComponent, nothing deactivates it.
                if (marker.GetComponent<VisibilityComponent>() == null && marker.GameObject.GetComponent<VisibilityComponent>() == null)
                {
                    visual.GetComponent<MeshComponent>()?.CallWhenProcessed(()=>marker.SetActive(false));                                  
                }

                // For some reason half of the marker had the mesh enabled but was invisible. This is supposed to fix it.
                else
                {
                    var markerMesh = marker.mesh;

                    var markerVisibility = marker.GameObject.GetComponent<VisibilityComponent>();
                markerMesh.Enabled = marker.renderMesh;                   
                    if (markerVisibility != null)
                    {
                        markerMesh.Renderable = markerVisibility.IsVisible;
                    }
                    else
                    {
                        markerMesh.Renderable = true;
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

        // Reset the dynamic joints after repositioning the visual.
        if(resetDynamicJoints)
        visual.GetComponent<CharacterMOBASkinComponent>()?.RemoveDynamicJoints();
    }
    #endregion
}
}
