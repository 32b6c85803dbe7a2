
namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// The converter lets property grids expand this object's members in place.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class StyleSheet
    {
        public StyleSheet()
        {
        }

        public void SetStyle(string styleName, TextFormat textFormat)
        {
        }

        public void Clear()
        {
        }
    }
}
