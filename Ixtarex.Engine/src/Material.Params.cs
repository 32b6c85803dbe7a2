namespace Ixtarex.Engine
{
    public partial class Material
    {
        /// <summary>
        /// Sets the parameter of that id (its place in the engine's list of the material's
        /// parameters, as in Parameters).
        /// </summary>
        public void SetParam(int id, float value)
        {
            new MaterialParameter(this, id).SetValue(value);
        }

        /// <summary>
        /// Sets the two-component parameter of that id.
        /// </summary>
        public void SetParam(int id, float x, float y)
        {
            new MaterialParameter(this, id).SetValue(new Vector2(x, y));
        }

        /// <summary>
        /// Sets the three-component parameter of that id.
        /// </summary>
        public void SetParam(int id, float x, float y, float z)
        {
            new MaterialParameter(this, id).SetValue(new Vector3(x, y, z));
        }

        /// <summary>
        /// Sets the four-component parameter of that id.
        /// </summary>
        public void SetParam(int id, Vector4 value)
        {
            new MaterialParameter(this, id).SetValue(value);
        }

        /// <summary>
        /// Binds the texture to the texture parameter of that id.
        /// </summary>
        public void SetTexture(int id, Texture texture)
        {
            new MaterialParameter(this, id).SetValue(texture);
        }
    }
}
