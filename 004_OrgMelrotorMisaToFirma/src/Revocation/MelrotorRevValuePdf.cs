/*
 * Pairs a certificate identifier with its MelrotorRevValue, encoded as SEQUENCE { OtherCertID,
 * revocation value }. The second constructor builds the OtherCertID from the SHA-1 digest of the
 * certificate's encoding and names the algorithm explicitly through OtherHashAlgAndValue, unlike
 * the bare hash used in MelrotorRevRef.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;

namespace Org.Melrotor.MisaTo.Firma.Revocation
{
	public class MelrotorRevValuePdf : Asn1Encodable
	{
		private MelrotorRevValue revValue;
		private OtherCertID id;

		public MelrotorRevValuePdf(MelrotorRevValue revValue, OtherCertID id)
		{
			this.revValue = revValue;
			this.id = id;
		}

		public MelrotorRevValuePdf(MelrotorRevValue revValue, X509Certificate cert)
		{
			this.revValue = revValue;
			var certDigest = new digest(cert.GetEncoded(), "SHA1");
			var ohav = new OtherHashAlgAndValue(new AlgorithmIdentifier(CryptoUtils.getDigestOid("SHA1")),
												new DerOctetString(certDigest.hash));
			var ohash = new OtherHash(ohav);
			this.id = new OtherCertID(ohash);
		}

		public override Asn1Object ToAsn1Object()
		{
			var v = new Asn1EncodableVector();
			v.Add(id.ToAsn1Object());
			v.Add(revValue.ToAsn1Object());

			return new DerSequence(v);
		}
	}
}
