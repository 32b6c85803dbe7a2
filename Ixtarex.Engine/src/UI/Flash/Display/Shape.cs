using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;


namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// Implementation functional d'abstraction de Shape.
    /// <para>
    /// Un Shape est un DisplayObject qui peut afficher un élément graphique.
    /// </para>
    /// </summary>
    public class Shape : DisplayObject, IFastAccess
    {
        /// <summary>
        /// Held per Shape instance. ShapeDef offers only an internal setter, so code outside the
        /// assembly can neither read nor replace the definition.
        /// </summary>
        private ShapeCharacterDefinition shapeDef;
        
        /// <summary>
        /// Constructs a <see cref="Shape"/> object.
        /// </summary>
        public Shape(ShapeCharacterDefinition shapeDef)
        {
            this.ShapeDef = shapeDef;
        }

        /// <summary>
        /// Defines the shape definition
        /// </summary>
        internal ShapeCharacterDefinition ShapeDef {
            set
            {
                this.shapeDef = value;
            }
        }
        
        /// <summary>
        /// Performs the display.
        /// </summary>
        /// <param name="displayParams">Display params.</param>
        internal override void DoDisplay(DisplayParams displayParams)
        {
        }

        /// <summary>
        /// Shape lists IFastAccess in its own base list, so interface calls on a Shape map here and
        /// not to any base-class implementation.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            return null;
        }
    }
}
