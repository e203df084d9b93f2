using System.Text;

namespace TordeRel.Math
{
    /// <summary>
    /// The Adler-32 checksum of a text's UTF-8 bytes.
    /// </summary>
    public static class Adler32
    {
        private const uint Modulus = 65521;

        public static uint ComputeChecksum(string text)
        {
            uint a = 1, b = 0;
            foreach (var value in Encoding.UTF8.GetBytes(text ?? ""))
            {
                a = (a + value) % Modulus;
                b = (b + a) % Modulus;
            }
            return (b << 16) | a;
        }
    }
}
