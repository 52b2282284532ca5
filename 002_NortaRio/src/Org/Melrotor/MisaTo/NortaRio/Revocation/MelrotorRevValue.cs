/*
 * Builds DER structures that describe a certificate's revocation status and the revocation servers
 * that were consulted. MelrotorRevValue encodes a status integer, plus an optional tagged list of
 * server entries. MelrotorRevValuePdf pairs that value with an OtherCertID built from a SHA-1 hash
 * of the certificate. MelrotorRevRef reduces a value to a SHA-1 OtherHash of its encoding, and
 * MelrotorRevVals wraps several values in one sequence. Server entries are encoded only if
 * addAllServers was called on the value before encoding.
 */
using System;
using System.Collections.Generic;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Esf;
using Org.BouncyCastle.Asn1.X509.Qualified;
namespace Org.Melrotor.MisaTo.NortaRio.Revocation
{
    public class MelrotorRevValue : Asn1Encodable
    {
        private CertificateInfo cert;
        private List<RevocationInfo> listOfServers;
        public MelrotorRevValue(CertificateInfo cert)
        {
            this.cert = cert;
        }
        /// <summary>
        /// Only passes through null or an existing MelrotorRevValue; it does not parse ASN.1 input,
        /// and any other object raises ArgumentException.
        /// </summary>
        public static MelrotorRevValue GetInstance(object obj)
        {
            if (obj == null || obj is MelrotorRevValue)
            {
                return (MelrotorRevValue)obj;
            }

            throw new ArgumentException("Unknown object in 'MelrotorRevValue' factory: " + obj.GetType().Name, "obj");
        }
        /// <summary>
        /// GOOD and REVOKED both map to exists, so the encoded value records that status
        /// information was obtained but not which outcome it had. NO_INFO is tested only when
        /// neither flag is set, and any other combination falls through to unknown.
        /// </summary>
        private MelrotorRevocationStatus certRevStatus2MelrotorRevocationStatus(CertificateInfo info)
        {
            if (info.certificateRevocationStatus.checkFlag(CertificateInfo._CertificateRevocationStatus.GOOD) ||
                info.certificateRevocationStatus.checkFlag(CertificateInfo._CertificateRevocationStatus.REVOKED))
            {
                return MelrotorRevocationStatus.exists;
            }
            else if (info.certificateRevocationStatus.checkFlag(CertificateInfo._CertificateRevocationStatus.NO_INFO))
            {
                return MelrotorRevocationStatus.no_revocation_information;
            }
            return MelrotorRevocationStatus.unknown;
        }
        public void addAllServers()
        {
            // Replaces any earlier list; until this runs, listOfServers stays null and
            // ToAsn1Object leaves the server list out.
            listOfServers = cert.GetAllList();
        }
        public override Asn1Object ToAsn1Object()
        {
            
            Asn1EncodableVector vec = new Asn1EncodableVector();

            // The mapped enum value, cast to int, is always the first element of the sequence.
            vec.Add(new DerInteger((int)(certRevStatus2MelrotorRevocationStatus(cert))));
          
            List<RevocationInfo> ri = listOfServers;
            // A null list is treated as empty, so the tagged [0] server list is omitted rather
            // than emitted as an empty sequence.
            if (ri == null)
                ri = new List<RevocationInfo>();
            if (ri.Count > 0)
            {
                Asn1EncodableVector allservers = new Asn1EncodableVector();
                for (int i = 0; i < ri.Count; i++)
                {
                    // Each server becomes SEQUENCE { type, URL as IA5String, serverInfo, optional
                    // [0] serverStatus }. The status is written only when it is positive, so a
                    // zero status is omitted.
                    Asn1EncodableVector server = new Asn1EncodableVector();
                    server.Add(new DerInteger((int)(ri[i].type)));
                    server.Add(new DerIA5String(ri[i].URL));
                    server.Add(new DerInteger((int)(ri[i].serverInfo)));
                    if (ri[i].serverStatus > 0)
                    {
                        server.Add(new DerTaggedObject(0, new DerInteger(ri[i].serverStatus)));
                    }
                    allservers.Add(new DerSequence(server));
                }
                vec.Add(new DerTaggedObject(0, new DerSequence(allservers)));
            }

            return new DerSequence(vec);
        }
    }
    public class MelrotorRevValuePdf : Asn1Encodable
    {
        private MelrotorRevValue revValue;
        private OtherCertID id;

        public MelrotorRevValuePdf(MelrotorRevValue revValue, OtherCertID id)
        {
            this.revValue = revValue;
            this.id = id;
        }
        public MelrotorRevValuePdf(MelrotorRevValue revValue, Org.BouncyCastle.X509.X509Certificate cert)
        {
            this.revValue = revValue;
            // Hashes the DER encoding of the whole certificate. The resulting OtherCertID carries
            // only this hash and no issuer serial.
            digest revValueDigest = new digest(cert.GetEncoded(), "SHA1");
            OtherHash othier = new OtherHash(new OtherHashAlgAndValue(new AlgorithmIdentifier(CryptoUtils.getDigestOid("SHA1")), new DerOctetString(revValueDigest.hash)));
            this.id = new OtherCertID(othier);
        }

        public override Asn1Object ToAsn1Object()
        {
            Asn1EncodableVector vec = new Asn1EncodableVector();
            // Order is fixed: the certificate identifier first, then the revocation value.
            vec.Add(id.ToAsn1Object());
            vec.Add(revValue.ToAsn1Object());
            return new DerSequence(vec);
        }

    }
    public class MelrotorRevRef : Asn1Encodable
    {
        private readonly MelrotorRevValue rev;

        public static MelrotorRevRef GetInstance(object obj)
        {
            if (obj == null || obj is MelrotorRevRef)
            {
                return (MelrotorRevRef)obj;
            }

            throw new ArgumentException("Unknown object in 'MelrotorRevRef' factory: " + obj.GetType().Name, "obj");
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
            // GetEncoded serializes the value at this moment, so servers must already be added;
            // otherwise this hash will not match a value that is encoded later with servers.
            digest revValueDigest = new digest(rev.GetEncoded(), "SHA1");
            return new OtherHash(revValueDigest.hash).ToAsn1Object();
        }
    }
    public class MelrotorRevVals : Asn1Encodable
    {
        private List<MelrotorRevValue> revVals;

        public MelrotorRevVals(List<MelrotorRevValue> revVals)
        {
            this.revVals = revVals;
        }

        public override Asn1Object ToAsn1Object()
        {
            Asn1EncodableVector vec = new Asn1EncodableVector();
            // List order is kept in the output, and an empty list yields an empty SEQUENCE.
            for (int i = 0; i < revVals.Count; i++)
            {
                vec.Add(revVals[i].ToAsn1Object());
            }

            return new DerSequence(vec);
        }
    }
    
}
