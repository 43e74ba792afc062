// Stand-in for the account sign-in service (not rebuilt): a small SOAP 1.1 endpoint on 127.0.0.1 that
// answers what DoctorServer's TokenRepository calls (CheckUserAccount, CheckUserAccountExisted) plus
// Ping and HelloWorld, for the accounts in a JSON file. Every other operation gets a SOAP fault.
//
//   node account-service.js PORT CONFIG.json     serve http://127.0.0.1:PORT/ (any path)
//   node account-service.js genkey               print a new RSA key pair as .NET XML: {"privateKeyXML","publicKeyXML"}
//
// CONFIG.json:
//   { "privateKeyXML": "<RSAKeyValue>..</RSAKeyValue>",     pair of the caller's MSAPublicKeyXML: decrypts the password
//     "clientPublicKeyXML": "<RSAKeyValue>..</RSAKeyValue>", pair of the caller's PrivateKeyXML: encrypts the returned id
//     "accounts": [ { "username": "doctor1", "password": "secret", "id": "64b7f0c2a1b2c3d4e5f60718",
//                     "email": "doctor1@example.org", "active": true, "locked": false } ] }
//   (PEM keys are accepted too; "id" must be 24 hex digits, as the caller parses it as a Mongo ObjectId.)
//
// CheckUserAccount(systemId, userAccountStr): userAccountStr is the JSON {"username","password"} whose password
// is Base64 of RSA(password) under MSAPublicKeyXML. The result is the JSON of CheckUserAccountResultModel:
// {"code":0,"message":"","id":Base64 of RSA(id) under the caller's public key,"username","email"}, or code 1 for an
// unknown user or a wrong password, 2 for an account not active, 3 for a locked one (what the caller checks).
// CheckUserAccountExisted(systemId, userAccountStr {"email"}): code 0 when an account has that email, else 1.
const http = require('http');
const crypto = require('crypto');
const fs = require('fs');

const b64u = (s) => Buffer.from(s, 'base64').toString('base64url');
const xmlField = (xml, name) => { const m = xml.match(new RegExp('<(?:[\\w.-]+:)?' + name + '(?:\\s[^>]*)?>([^<]*)</')); return m ? m[1] : null; };
const unescapeXml = (s) => s.replace(/&(lt|gt|quot|apos|amp|#x?[0-9a-fA-F]+);/g, (_, e) =>
  ({ lt: '<', gt: '>', quot: '"', apos: "'", amp: '&' })[e] ?? String.fromCodePoint(e[1] === 'x' ? parseInt(e.slice(2), 16) : parseInt(e.slice(1), 10)));
const escapeXml = (s) => String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;');

// A .NET RSAKeyValue XML (or a PEM) as a Node key object.
function loadKey(text, isPrivate) {
  if (!text.trim().startsWith('<')) return isPrivate ? crypto.createPrivateKey(text) : crypto.createPublicKey(text);
  const f = (n) => { const v = xmlField(text, n); return v && b64u(v.trim()); };
  const jwk = { kty: 'RSA', n: f('Modulus'), e: f('Exponent') };
  if (isPrivate) Object.assign(jwk, { d: f('D'), p: f('P'), q: f('Q'), dp: f('DP'), dq: f('DQ'), qi: f('InverseQ') });
  return isPrivate ? crypto.createPrivateKey({ key: jwk, format: 'jwk' }) : crypto.createPublicKey({ key: jwk, format: 'jwk' });
}

// RSA decryption of Base64 text, block by block: PKCS#1 v1.5 (unpadded by hand, since Node 20 refuses
// RSA_PKCS1_PADDING for private decryption), else OAEP-SHA1. Returns the plain bytes or null.
function rsaDecrypt(key, b64) {
  const data = Buffer.from(b64.trim().replace(/ /g, '+').replace(/-/g, '+').replace(/_/g, '/'), 'base64');
  const size = key.asymmetricKeyDetails.modulusLength / 8;
  if (data.length === 0 || data.length % size !== 0) return null;
  const out = [];
  for (let i = 0; i < data.length; i += size) {
    const block = data.subarray(i, i + size);
    const raw = crypto.privateDecrypt({ key, padding: crypto.constants.RSA_NO_PADDING }, block);
    const sep = raw.indexOf(0, 2);
    if (raw[0] === 0 && raw[1] === 2 && sep >= 10) { out.push(raw.subarray(sep + 1)); continue; }
    try { out.push(crypto.privateDecrypt({ key, padding: crypto.constants.RSA_PKCS1_OAEP_PADDING }, block)); } catch { return null; }
  }
  return Buffer.concat(out);
}

function checkUserAccount(cfg, userAccountStr) {
  let req;
  try { req = JSON.parse(userAccountStr); } catch { return { code: 1, message: 'Invalid request' }; }
  const acc = cfg.accounts.find((a) => a.username.toLowerCase() === String(req.username || '').trim().toLowerCase());
  let plain = null;
  try { plain = req.password ? rsaDecrypt(cfg.privateKey, String(req.password)) : null; } catch { plain = null; }
  // The caller's RSAEncrypt may have taken UTF-8 or UTF-16LE bytes of the password: accept either.
  if (!acc || !plain || (plain.toString('utf8') !== acc.password && plain.toString('utf16le') !== acc.password))
    return { code: 1, message: 'User or password not correct' };
  if (acc.active === false) return { code: 2, message: 'Account not activated' };
  if (acc.locked === true) return { code: 3, message: 'Account has been locked' };
  const id = crypto.publicEncrypt({ key: cfg.clientKey, padding: crypto.constants.RSA_PKCS1_PADDING }, Buffer.from(acc.id, 'utf8'));
  return { code: 0, message: '', id: id.toString('base64'), username: acc.username, email: acc.email || '' };
}

function checkUserAccountExisted(cfg, userAccountStr) {
  let req;
  try { req = JSON.parse(userAccountStr); } catch { return { code: 1, message: 'Invalid request' }; }
  const email = String(req.email || '').trim().toLowerCase();
  const acc = email && cfg.accounts.find((a) => (a.email || '').toLowerCase() === email);
  return acc ? { code: 0, message: '', username: acc.username, email: acc.email } : { code: 1, message: 'Account not existed' };
}

const envelope = (body) => '<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
  + '<soap:Body>' + body + '</soap:Body></soap:Envelope>';
const result = (op, value) => `<${op}Response xmlns="http://tempuri.org/"><${op}Result>${escapeXml(value)}</${op}Result></${op}Response>`;

function answer(cfg, op, xml) {
  const arg = (n) => { const v = xmlField(xml, n); return v === null ? '' : unescapeXml(v); };
  switch (op) {
    case 'CheckUserAccount': return result(op, JSON.stringify(checkUserAccount(cfg, arg('userAccountStr'))));
    case 'CheckUserAccountExisted': return result(op, JSON.stringify(checkUserAccountExisted(cfg, arg('userAccountStr'))));
    case 'Ping': return result(op, 'true');
    case 'HelloWorld': return result(op, 'Hello World');
    default: return null;
  }
}

function serve(port, configPath) {
  const cfg = JSON.parse(fs.readFileSync(configPath, 'utf8'));
  cfg.privateKey = loadKey(cfg.privateKeyXML, true);
  cfg.clientKey = loadKey(cfg.clientPublicKeyXML, false);
  cfg.accounts = cfg.accounts || [];
  http.createServer((req, res) => {
    const chunks = [];
    req.on('data', (c) => chunks.push(c));
    req.on('end', () => {
      const xml = Buffer.concat(chunks).toString('utf8');
      const action = String(req.headers.soapaction || '').replace(/"/g, '');
      const op = action.slice(action.lastIndexOf('/') + 1);
      let body = null;
      try { body = req.method === 'POST' ? answer(cfg, op, xml) : null; } catch (e) { console.error(e); }
      const fault = `<soap:Fault><faultcode>soap:Server</faultcode><faultstring>${escapeXml(
        'Stand-in account service: operation \'' + op + '\' not available')}</faultstring></soap:Fault>`;
      res.writeHead(body ? 200 : 500, { 'Content-Type': 'text/xml; charset=utf-8' });
      res.end(envelope(body || fault));
      console.log(`${op || req.method + ' ' + req.url} -> ${body ? 200 : 500}`);
    });
  }).listen(port, '127.0.0.1', () => console.log(`account service stand-in on http://127.0.0.1:${port}/ (${cfg.accounts.length} accounts)`));
}

function genkey() {
  const { privateKey } = crypto.generateKeyPairSync('rsa', { modulusLength: 1024 });
  const j = privateKey.export({ format: 'jwk' });
  const x = (n) => Buffer.from(j[n], 'base64url').toString('base64');
  const pub = `<RSAKeyValue><Modulus>${x('n')}</Modulus><Exponent>${x('e')}</Exponent></RSAKeyValue>`;
  const priv = pub.replace('</RSAKeyValue>', `<P>${x('p')}</P><Q>${x('q')}</Q><DP>${x('dp')}</DP><DQ>${x('dq')}</DQ><InverseQ>${x('qi')}</InverseQ><D>${x('d')}</D></RSAKeyValue>`);
  console.log(JSON.stringify({ privateKeyXML: priv, publicKeyXML: pub }));
}

if (process.argv[2] === 'genkey') genkey();
else if (process.argv.length === 4) serve(Number(process.argv[2]), process.argv[3]);
else { console.error('usage: node account-service.js PORT CONFIG.json | node account-service.js genkey'); process.exit(2); }
