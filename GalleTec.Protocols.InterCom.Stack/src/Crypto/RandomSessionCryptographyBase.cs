/*
 * Gives derived sessions a System.Random seeded from the instance hash code XORed with the tick
 * count, so instances made in the same tick still differ when their hash codes differ.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;

    using GalleTec.Protocols.InterCom.Net.Presentation;

    internal abstract class RandomSessionCryptographyBase : SessionCryptographyBase
    {
        protected readonly Random Random;

        protected RandomSessionCryptographyBase(EncryptionSettings settings)
                : base(settings)
        {
            this.Random = new Random(this.GetHashCode() ^ Environment.TickCount);
        }
    }
}
