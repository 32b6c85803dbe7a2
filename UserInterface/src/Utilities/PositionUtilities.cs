/*
 * Positions and scales display objects on the stage. SetFullScreen scales an object to cover a
 * padded stage area while keeping its aspect ratio, then centres it; its bool overload supplies
 * preset padding. FlipInPosition resets the position and one scale axis, then tweens the other
 * axis back to full scale through TweenMax. AlignTextWithIcon lays out a text field and an icon
 * together inside a bounds rectangle.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Menus.Main;

namespace UserInterface.Utilities {
	public class PositionUtilities {
		/// <summary>
		/// Scale is reset to 1 first, so Width and Height give the unscaled size from which the
		/// aspect ratio is taken.
		/// </summary>
		public static void SetFullScreen(DisplayObject target, Stage stage, float paddingTop = 0f, float paddingBottom = 0f, float paddingLeft = 0f, float paddingRight = 0f) {
			DisplayObject dObj = target;
			dObj.ScaleX = 1f;
			dObj.ScaleY = 1f;
			dObj.X = 0f;
			dObj.Y = 0f;
			
			float stageW = stage.StageWidth - paddingLeft - paddingRight;
			float stageH = stage.StageHeight - paddingTop - paddingBottom;
			
			float ratio = dObj.Width / dObj.Height;
			
			// The object covers the area rather than fitting inside it: the matched side is chosen
			// by comparing the area's ratio with the object's, and the other side overflows. For a
			// 1000×500 area and a 400×100 object (ratio 4), 2 is not above 4, so height becomes
			// 500 plus Main.GetDevianceY(). With zero deviance, width is then 2000 and X is -500.
			if (stageW / stageH > ratio) {
				dObj.Width  = stageW + Main.GetDevianceX();
				dObj.Height = dObj.Width / ratio;
			} else {
				dObj.Height = stageH + Main.GetDevianceY();
				dObj.Width  = dObj.Height * ratio;
			}
			
			dObj.X = (stageW - dObj.Width) / 2f;
			dObj.Y = (stageH - dObj.Height) / 2f;
			
			// Should only be used if the asset was designed for the actual screen size
			dObj.X = dObj.X - paddingLeft;
			dObj.Y = dObj.Y - paddingTop;
        }
		
		public static void SetFullScreen(DisplayObject target, Stage stage, bool setFullScreenPadding) {
			if(setFullScreenPadding) {
				// Preset padding is 2% of stage height on top, 4% on the bottom and 6% of stage
				// width on each side. A 1000×500 stage leaves an 880×470 area.
				SetFullScreen(target, stage, stage.StageHeight * 0.02f, stage.StageHeight * 0.04f, stage.StageWidth * 0.06f, stage.StageWidth * 0.06f);
			} else {
				SetFullScreen(target, stage);
			}
		}
		
		/// <summary>
		// Scales a <see cref="DisplayObject" /> to full width/height, -coupled- with a "flip-in" animation.
		/// </summary>
		/// <param name="target">The <see cref="DisplayObject" /> to state.</param>
		/// <param name="axis">Indicates which axis to affect: <see cref="ScaleAxis.ScaleX" />, or <see cref="ScaleAxis.ScaleY" />.</param>
		public static void FlipInPosition(DisplayObject target, ScaleAxis axis = ScaleAxis.ScaleX) {
			// Only the two listed axes change anything; any other ScaleAxis value leaves the
			// target untouched.
			switch (axis) {
				case ScaleAxis.ScaleX:
					target.Y      = 0;
					target.X      = 0;
					target.ScaleY = 1.0f;
					TweenMax.To(target, 0.5f, new {
						TransformAroundCenter = new {
							ScaleX = 1.0f
						}
					});
					break;

				case ScaleAxis.ScaleY:
					target.Y      = 0;
					target.X      = 0;
					target.ScaleX = 1.0f;
					TweenMax.To(target, 0.5f, new {
						TransformAroundCenter = new {
							ScaleY = 1.0f
						}
					});
					break;
			}
		}

		/// <summary>
		/// Passes null bounds, so the text field's own size is used as the layout area.
		/// </summary>
		public static void AlignTextWithIcon(Textfield tf, DisplayObject icon, float padding = 0f, bool isIconCentered = false, float origin = 0f) {
			AlignTextWithIcon(tf, icon, null, padding, isIconCentered, origin);
		}

		/// <summary>
		/// Returns without moving anything when icon is null. Null bounds means the text field's
		/// own width and height at 0,0. Vertical centring uses only the bounds height, not
		/// bounds.Y.
		/// </summary>
		public static void AlignTextWithIcon(Textfield tf, DisplayObject icon, Rectangle bounds, float padding = 0f, bool isIconCentered = false, float origin = 0f) {
			if (icon == null) {
				return;
			}

			if (bounds == null) {
				bounds = new Rectangle(0, 0, tf.Width, tf.Height);
			}
			
			float posX = origin;

			if (isIconCentered) {
				icon.X = bounds.X + tf.X;
				tf.X = icon.X + ((icon.Width - tf.Width) / 2);
				tf.Y = icon.Y;
			} else {
				float textW = tf.TextWidth;
				float totalW = textW + icon.Width + padding;
				// Text, padding and icon are centred as one group, then the group is shifted left
				// by origin. With bounds width 200, text 80, icon 20 and padding 10, the text
				// lands at 45 and the icon at 135.
				float posXTf = (bounds.X + ((bounds.Width - totalW) / 2)) - posX;
				float posXIcon = posXTf + (textW + padding);
				tf.X = posXTf;
				icon.X = posXIcon;
				icon.Y = (bounds.Height - icon.Height) / 2;
				tf.Y = (bounds.Height - tf.Height) / 2;
			}
		}
	}
}
