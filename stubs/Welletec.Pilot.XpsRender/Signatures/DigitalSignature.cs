// Stand-in for Welletec.Pilot.XpsRender's DigitalSignature (the maker's library is not available):
// one signature embedded in an XPS package: the content of its signature part and, when present,
// of its certificate part. Two signatures are the same when their Id is.
using System;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public class DigitalSignature
    {
        public DigitalSignature(Guid id, byte[] signature, byte[] certificate = null)
        {
            Id = id;
            Signature = signature ?? throw new ArgumentNullException(nameof(signature));
            Certificate = certificate;
        }

        public Guid Id { get; }

        public byte[] Signature { get; }

        public byte[] Certificate { get; }

        public override bool Equals(object obj)
        {
            return obj is DigitalSignature other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
