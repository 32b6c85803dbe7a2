/*
 * Tints the meshes of child objects named "PFX Skill Marker" with a color picked by the marker's
 * allegiance. OnCreate collects those meshes once, and the two color setters then push a color
 * onto all of them, but only the setter that matches the allegiance has any effect. UpdateEffect
 * does nothing, so the color changes only when a setter runs.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    [Component("Skills/Skill Color Marker", false)]
    class SkillColorMarkerComponent : SkillMarkerComponent, IFastAccess
    {
        private List<MeshComponent> meshes;

        [FastAccess(nameof(AllyColor))]
        public Color AllyColor
        {
            set
            {
                // Ally color applies only when the allegiance is Ally.
                if (AllegianceType == AllegianceType.Ally)
                    SetColor(value);
            }
        }

        [FastAccess(nameof(EnemyColor))]
        public Color EnemyColor
        {
            set
            {
                // Every allegiance other than Ally, not only Enemy, takes the enemy color.
                if (AllegianceType != AllegianceType.Ally)
                    SetColor(value);
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            meshes = new List<MeshComponent>();
            foreach (GameObject g in GameObject.AllChildren)
            {
                if (g.Name == "PFX Skill Marker")
                {
                    meshes.Add(g.GetComponent<MeshComponent>());
                }
            }
        }

        protected override void UpdateEffect ()
        {
        }

        private void SetColor (Color color)
        {
            // A color set before OnCreate has filled the list is dropped and never stored.
            if (meshes == null)
                return;

            meshes.ForEach(m => 
            {
                // Alpha is switched on for each mesh every time a color is applied.
                m.AlphaEnabled = true;
                m.Color = color;
            });
        }
    }
}
