// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum COLLISIONTYPEC
    {
        /// <summary>
        /// Physics3D is the default value 0.
        /// </summary>
        Physics3D,
        Physics2D
    }
}
