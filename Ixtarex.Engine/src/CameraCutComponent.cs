/*
 * Lets a camera cut pick one camera component from a list that is rebuilt on every read.
 * Camera_Values feeds the Camera choice. It always includes an empty-keyed null entry, then every
 * camera component sharing this component's owner, keyed by that owner's name. SetFastValue writes
 * the selected camera field directly.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Aspects.Injections;

namespace Ixtarex.Engine
{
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
                    // Every key added here starts from this.Owner.Name. A numeric suffix
                    // keeps the keys unique when more than one camera matches.
                    foreach (var cameraComponentOnGameObject in cameraComponents.Where(component => component.Owner == this.Owner))
                    {
                        var key = cameraComponentOnGameObject.Owner.Name;
                        // Example: with three cameras on an owner named Cam, the keys become Cam,
                        // Cam (2) and Cam (3). For each camera the counter restarts at 2 and
                        // climbs until a free key is found.
                        for (int i = 2; dictionary.ContainsKey(key); i++)
                            key = cameraComponentOnGameObject.Owner.Name + " (" + i + ")";
                        dictionary.Add(key, cameraComponentOnGameObject);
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
                case 1155067177: camera = (CameraComponent)value; break;
            }
        }
    }
}
