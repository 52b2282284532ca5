#!/bin/bash
# Test PKI for the signing tests (stand-in for a real CA; made with Debian's openssl):
# root CA, TSA (critical EKU timeStamping), OCSP responder (OCSPSigning), "Test Signer" and
# "Test Signer Revoked" (AIA OCSP and CRL DP on http://127.0.0.1:<port>), PKCS#12 password "test".
# Usage: make-test-pki.sh [outdir (default stubs/pki/work)] [port (default 8781)] [--import]
#   --import: put the root into Mono's user Trust store and both signers (with key) into My (certmgr).
set -e
IMPORT=; ARGS=()
for a in "$@"; do if [ "$a" = --import ]; then IMPORT=1; else ARGS+=("$a"); fi; done
OUT=${ARGS[0]:-$(dirname "$0")/work}; PORT=${ARGS[1]:-8781}; PASS=test
mkdir -p "$OUT"; cd "$OUT"
if [ ! -f ca.pem ]; then
  rm -rf newcerts index.txt*; mkdir newcerts; : > index.txt
  printf '10%s\n' "$(openssl rand -hex 7)" > serial; echo 1000 > crlnumber; echo 01 > tsaserial
  cat > ca.cnf <<EOF
[ ca ]
default_ca = CA_default
[ CA_default ]
dir = .
database = \$dir/index.txt
new_certs_dir = \$dir/newcerts
certificate = \$dir/ca.pem
private_key = \$dir/ca.key
serial = \$dir/serial
crlnumber = \$dir/crlnumber
default_md = sha256
default_days = 3650
default_crl_days = 30
policy = policy_any
unique_subject = no
email_in_dn = no
[ policy_any ]
countryName = optional
organizationName = optional
commonName = supplied
[ v3_ca ]
basicConstraints = critical,CA:true
keyUsage = critical,keyCertSign,cRLSign
subjectKeyIdentifier = hash
[ v3_tsa ]
basicConstraints = CA:false
keyUsage = critical,digitalSignature,nonRepudiation
extendedKeyUsage = critical,timeStamping
authorityKeyIdentifier = keyid
[ v3_ocsp ]
basicConstraints = CA:false
keyUsage = critical,digitalSignature
extendedKeyUsage = OCSPSigning
noCheck = ignored
authorityKeyIdentifier = keyid
[ v3_signer ]
basicConstraints = CA:false
keyUsage = critical,digitalSignature,nonRepudiation
subjectKeyIdentifier = hash
authorityKeyIdentifier = keyid
authorityInfoAccess = OCSP;URI:http://127.0.0.1:$PORT/ocsp
crlDistributionPoints = URI:http://127.0.0.1:$PORT/crl/ca.crl
[ tsa ]
default_tsa = tsa_config1
[ tsa_config1 ]
dir = .
serial = \$dir/tsaserial
crypto_device = builtin
signer_cert = \$dir/tsa.pem
certs = \$dir/ca.pem
signer_key = \$dir/tsa.key
signer_digest = sha256
default_policy = 1.3.6.1.4.1.99999.1.1
digests = sha1, sha256, sha384, sha512
accuracy = secs:1
ordering = yes
tsa_name = yes
ess_cert_id_chain = no
ess_cert_id_alg = sha1
EOF
  S="/C=ES/O=Security Test"
  openssl req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.pem -days 3650 -sha256 \
    -subj "$S/CN=Security Test Root CA" -config ca.cnf -extensions v3_ca 2>/dev/null
  issue() { # name, CN, extensions
    openssl req -new -newkey rsa:2048 -nodes -keyout "$1.key" -out "$1.csr" -subj "$S/CN=$2" 2>/dev/null
    openssl ca -batch -config ca.cnf -extensions "$3" -in "$1.csr" -out "$1.pem" -notext 2>/dev/null
  }
  issue tsa "Security Test TSA" v3_tsa
  issue ocsp "Security Test OCSP Responder" v3_ocsp
  issue signer "Test Signer" v3_signer
  issue revoked "Test Signer Revoked" v3_signer
  for n in signer revoked; do
    openssl pkcs12 -export -inkey $n.key -in $n.pem -name "$n" -passout pass:$PASS -out $n.p12 \
      -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
  done
  openssl ca -batch -config ca.cnf -revoke revoked.pem -crl_reason keyCompromise 2>/dev/null
  openssl x509 -in ca.pem -outform DER -out ca.cer
fi
openssl ca -batch -config ca.cnf -gencrl -out ca.crl.pem 2>/dev/null
openssl crl -in ca.crl.pem -outform DER -out ca.crl
echo "Test PKI in $(pwd) (port $PORT, PKCS#12 password '$PASS')"
if [ -n "$IMPORT" ]; then
  certmgr -add -c Trust ca.cer >/dev/null
  for n in signer revoked; do
    certmgr -add -c -p $PASS My $n.p12 >/dev/null
    certmgr -importKey -c -p $PASS My $n.p12 >/dev/null
  done
  certmgr -list -c My | grep -i 'Subject'
fi
