/*
 * Encodes a reference to a MelrotorRevValue as an OtherHash holding the SHA-1 digest of that
 * value's encoded form. The value can be given directly or built from a CertificateInfo.
 */
using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.X509;

namespace Org.Melrotor.MisaTo.Firma.Revocation
{
	public class MelrotorRevRef : Asn1Encodable
	{
		private readonly MelrotorRevValue rev;

		/// <summary>
		/// Accepts null or an existing MelrotorRevRef and returns it unchanged. Any other object
		/// throws ArgumentException.
		/// </summary>
		public static MelrotorRevRef GetInstance(object obj)
		{
			if (obj == null || obj is MelrotorRevRef)
			{
				return (MelrotorRevRef)obj;
			}
			throw new ArgumentException("Unknown object in 'MelrotorRevRef' factory: " + obj.GetType().Name,
				"obj");
		}

		public MelrotorRevRef(CertificateInfo certInfo)
		{
			rev = new MelrotorRevValue(certInfo);
		}

		public MelrotorRevRef(MelrotorRevValue rev)
		{
			this.rev = rev;
		}

		public override Asn1Object ToAsn1Object()
		{
			// Any change to MelrotorRevValue's encoding changes this digest.
			digest valueDigest = new digest(rev.GetEncoded(), "SHA1");
			var hash = new OtherHash(valueDigest.hash);
			return hash.ToAsn1Object();
		}
	}
}
