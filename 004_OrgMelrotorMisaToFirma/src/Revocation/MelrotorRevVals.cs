/*
 * Encodes the list as a DER SEQUENCE of each value's encoding, kept in list order. An empty list
 * gives an empty SEQUENCE.
 */
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;

namespace Org.Melrotor.MisaTo.Firma.Revocation
{
	public class MelrotorRevVals : Asn1Encodable
	{
		private List<MelrotorRevValue> revVals;

		public MelrotorRevVals(List<MelrotorRevValue> revVals)
		{
			this.revVals = revVals;
		}

		public override Asn1Object ToAsn1Object()
		{
			var v = new Asn1EncodableVector();
			for (int i = 0; i < revVals.Count; i++)
			{
				v.Add(revVals[i].ToAsn1Object());
			}

			return new DerSequence(v);
		}
	}
}
