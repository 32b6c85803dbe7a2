namespace Ixtarex.Engine
{
    public partial class Material
    {
        /// <summary>
        /// Sets the array parameter of that name (a uniform array of the shader) to the values.
        /// </summary>
        public void SetArray(string name, float[] values)
        {
            SetParameter(name, values);
        }
    }
}
