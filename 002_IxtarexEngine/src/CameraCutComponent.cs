using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Aspects.Injections;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Picks which camera this cut shows. The choices come from cameras on the same owner.
    /// </summary>
    [Component("Camera Cut", true)]
    public class CameraCutComponent : Component, IFastAccess
    {
        private CameraComponent camera;

        [Ixtarex.Util.Choice("Camera_Values")]
        public CameraComponent Camera { set { if (camera != value) { camera = value; } } }

        // Used to populate the camera combobox list.
        private System.Collections.Generic.Dictionary<string, CameraComponent> Camera_Values
        {
            get
            {
                var cameraComponents = GetComponents<CameraComponent>();
                var dictionary = new Dictionary<string, CameraComponent>();
                // Null option
                dictionary.Add("", null);

                if (cameraComponents != null)
                {
                    // Every key added here is this.GameObject.Name. Dictionary.Add throws
                    // ArgumentException if a second camera matches.
                    foreach (var cameraComponentOnGameObject in cameraComponents.Where(component => component.GameObject == this.GameObject))
                    {
                        dictionary.Add(cameraComponentOnGameObject.GameObject.Name, cameraComponentOnGameObject);
                    }
                }

                return dictionary;
            }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                // This writes the field directly and skips the Camera setter.
                case 1155067177: camera = (CameraComponent)value; break;
            }
        }
    }
}
