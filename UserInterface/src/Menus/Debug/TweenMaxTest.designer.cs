using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug
{
    /// <summary>
    /// Designer code for TweenMaxTest: the shadow clip, the nine-slice and the option lists of its
    /// timeline, and the color channels it shows.
    /// </summary>
    partial class TweenMaxTest
    {
        TweenMaxTestShadow mc_shadow;

        NineSlice cmp_nineSlice;

        ListView mc_tabs;
        ListView mc_filterList;
        ListView mc_directionList;
        ListView mc_easeList;
        ListView mc_waveList;

        ColorChannelsVO colorChannelValues;

        /// <summary>
        /// The shadow's clip: a frame a level, its level-up button and the wave's name.
        /// </summary>
        public class TweenMaxTestShadow : MovieClip
        {
            public Sprite btn_levelUp;
            public TextBase txt_wave;

            public TweenMaxTestShadow() : base(null)
            {
            }
        }

        /// <summary>
        /// A filter's item shows the filter it stands for.
        /// </summary>
        void FilterItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            Textfield label = e.DisplayItem as Textfield;
            if (label != null)
            {
                label.Text = e.Data != null ? e.Data.ToString() : string.Empty;
            }
        }
    }
}
