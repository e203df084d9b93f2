// ReSharper disable once CheckNamespace
namespace ParticlePlayground
{
    public enum VALUEMETHOD
    {
        Constant,
        RandomBetweenTwoValues
    }
}
