/*
 * Encodes a certificate's revocation status as a DER SEQUENCE whose first element is an INTEGER
 * status. An optional explicit [0] SEQUENCE follows, with one SEQUENCE per revocation server
 * holding INTEGER type, IA5String URL, INTEGER serverInfo and an optional explicit [0] INTEGER
 * serverStatus. The server list is filled only by addAllServers, so without that call the encoding
 * holds the status alone.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Math;

namespace Org.Melrotor.MisaTo.Firma.Revocation
{
	public class MelrotorRevValue : Asn1Encodable
	{
		private CertificateInfo cert;

		private List<RevocationInfo> listOfServers;

		public MelrotorRevValue(CertificateInfo cert)
		{
			this.cert = cert;
		}

		public static MelrotorRevValue GetInstance(object obj)
		{
			if (obj == null || obj is MelrotorRevValue)
			{
				return (MelrotorRevValue)obj;
			}
			throw new ArgumentException("Unknown object in 'MelrotorRevValue' factory: " + obj.GetType().Name,
				"obj");
		}

		private MelrotorRevocationStatus certRevStatus2MelrotorRevocationStatus(CertificateInfo info)
		{
			// GOOD and REVOKED are tested first, so either one yields exists even if NO_INFO is
			// also set.
			if (info.certificateRevocationStatus.checkFlag(CertificateInfo._CertificateRevocationStatus.GOOD) ||
				info.certificateRevocationStatus.checkFlag(CertificateInfo._CertificateRevocationStatus.REVOKED))
			{//Si hemos obtenido información de revocación es win.
				return MelrotorRevocationStatus.exists;
			}
			else if (info.certificateRevocationStatus.checkFlag(CertificateInfo._CertificateRevocationStatus.NO_INFO))
			{//Según el protocolo si no disponemos de ella (para revocación) devolvemos no_revocation_information.
				return MelrotorRevocationStatus.no_revocation_information;
			}
			else
			{//En cualquier otro caso devolvemos unkown.
				return MelrotorRevocationStatus.unknown;
			}
		}

		public void addAllServers()
		{
			// The list is taken at call time, so this must be called before ToAsn1Object for
			// servers to be encoded.
			listOfServers = cert.GetAllList();
		}

		public override Asn1Object ToAsn1Object()
		{
			var v = new Asn1EncodableVector();
			// The enum value is written as a raw integer, so renumbering MelrotorRevocationStatus
			// changes the encoded output.
			v.Add(new DerInteger((int)certRevStatus2MelrotorRevocationStatus(cert)));

			var servers = listOfServers;
			// A missing list is treated as empty, and an empty list leaves out the tagged element
			// entirely.
			if (servers == null)
			{
				servers = new List<RevocationInfo>();
			}
			if (servers.Count > 0)
			{
				var allServers = new Asn1EncodableVector();
				for (int i = 0; i < servers.Count; i++)
				{
					var server = new Asn1EncodableVector();
					server.Add(new DerInteger((int)servers[i].type));
					server.Add(new DerIA5String(servers[i].URL));
					server.Add(new DerInteger((int)servers[i].serverInfo));
					// Only a positive serverStatus is written. Zero or negative values omit the
					// optional [0] field.
					if (servers[i].serverStatus > 0)
					{
						server.Add(new DerTaggedObject(0, new DerInteger(servers[i].serverStatus)));
					}
					allServers.Add(new DerSequence(server));
				}
				v.Add(new DerTaggedObject(0, new DerSequence(allServers)));
			}
			return new DerSequence(v);
		}
	}
}
