/*
 * Shows a skill's localized name, an optional level suffix and its description over a rounded
 * background sized to the text. Setting Skill fills in the description, which measures the text
 * and redraws the background, and then writes the name.
 */
using Game;
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDSkillDetail: Control, IFastAccess
	{
		private float textWidth = 312f;
		private SkillData _skill;
		private int level;
		private TextBase tf_name;
		private TextBase tf_level;
		private TextBase tf_description;
		private Sprite mc_background;
		
		public SkillData Skill
		{
			set
			{
				_skill = value;
				SkillDescription = _skill.DescriptionLocId;
				tf_name.Text = LocalizationManager.GetString(_skill.LocId);
				if(level > 0)
				{
					tf_name.Text += " Lv." + level;
				}
			}
		}
		
		public string SkillDescription
		{
			set
			{
				tf_description.Text = value;
				tf_description.AdjustTextHeight(textWidth);
				RefreshBackground();
			}
		}
		
		public int Level
		{
			set
			{
				// Values of zero or below are stored as 1, so a name written here never shows
				// Lv.0.
				level = value > 0 ? value : 1;
				if(_skill != null)
				{
					tf_name.Text = LocalizationManager.GetString(_skill.LocId) + " Lv." + level;
				}
			}
		}

		public HUDSkillDetail(SkillData skill): base("HUDSkillDetail")
		{
			Skill = skill;
		}
		
		private void RefreshBackground()
		{
			var graph = mc_background.Graphics;
			graph.Clear();
			float margin = 10f;
		    // Example: a description 300 wide and 100 high gives a box 325 by 153 (300 + 25, 100 +
		    // 33 + 20).
		    float mcWidth = tf_description.Width + margin * 2.5f;
			float mcHeight = tf_description.Height + 33f + margin * 2f;
			FillStyle fillStyle = new FillStyle();
			fillStyle.color = 1767974202;
			graph.BeginFill(fillStyle);
			graph.LineStyle(2.8f, 3883596, 1f);
			graph.DrawRoundRect(0f, 0f, mcWidth, mcHeight, 20);
			graph.EndFill();
		}
	}
}
