// Stand-in for a MongoDB server, for tests and local runs: it speaks the MongoDB wire
// protocol (OP_QUERY handshake, OP_MSG commands) on 127.0.0.1 and keeps all databases
// in memory. Queries, updates and aggregations are run by the `mingo` package; BSON is
// read and written by the `bson` package.
// Usage: node server.js [port]   (port 27017 by default)
// Not a real server: nothing is persisted, transactions apply writes at once (abort
// undoes nothing), indexes only enforce uniqueness and serve $text, and commands not
// listed in `commands` below answer CommandNotFound (code 59).
'use strict';
const net = require('net');
const mingo = require('mingo');
const { serialize, deserialize, Int32, Double, Long, Decimal128, ObjectId } = require('bson');

const PORT = Number(process.argv[2] || 27017);
const ADDRESS = `127.0.0.1:${PORT}`;
const SCORE = '__textScore'; // hidden field carrying the $text score through mingo

// ---- values: stored documents keep bson's typed values (Int32, Long, Double, Decimal128,
// Binary, ...); mingo gets plain copies, and its results are typed again afterwards.

/** Binary values for mingo: equal and ordered by subtype and bytes. */
class Bin {
  constructor(bin) { this.bin = bin; }
  toString() { return `${this.bin.sub_type}:${this.bin.toString('hex')}`; }
  toJSON() { return this.toString(); }
}

const isObj = (v) => v !== null && typeof v === 'object' && !Array.isArray(v) && !(v instanceof Date) &&
  !(v instanceof RegExp) && !(v instanceof Bin) && v._bsontype === undefined;

function plain(v) {
  if (Array.isArray(v)) return v.map(plain);
  if (v === null || typeof v !== 'object' || v instanceof Date || v instanceof RegExp || v instanceof Bin) return v;
  switch (v._bsontype) {
    case undefined: {
      const out = {};
      for (const k of Object.keys(v)) out[k] = plain(v[k]);
      return out;
    }
    case 'Int32': case 'Double': return v.value;
    case 'Long': return v.toNumber();
    case 'Decimal128': return Number(v.toString());
    case 'BSONRegExp': return new RegExp(v.pattern, v.options.replace(/[^imsu]/g, ''));
    case 'Binary': return new Bin(v);
    default: return v; // ObjectId, Timestamp, MinKey, ...
  }
}

const RANK = { Int32: 1, Long: 2, Double: 3, Decimal128: 4 };
const numType = (t) => (t && RANK[t._bsontype] ? t._bsontype : undefined);

function toNum(v, type) {
  if (type === 'Decimal128') return Decimal128.fromString(String(v));
  if (type === 'Double' || !Number.isInteger(v)) return new Double(v);
  if (type !== 'Long' && v >= -2147483648 && v <= 2147483647) return new Int32(v);
  return Long.fromNumber(v);
}

/** Record the numeric type seen under each field name (the widest one wins). */
function collectNames(v, names, key) {
  const ty = numType(v);
  if (ty) { if (!names.has(key) || RANK[ty] > RANK[names.get(key)]) names.set(key, ty); return names; }
  if (Array.isArray(v)) v.forEach((x) => collectNames(x, names, key));
  else if (isObj(v)) for (const k of Object.keys(v)) collectNames(v[k], names, k);
  return names;
}

/**
 * Turns a plain value from mingo back into typed BSON values. A number equal to the template
 * value at the same place keeps that value; otherwise it takes its type from the hint for its
 * field name (the operand of $set..., or $inc... when wider than the template), else the
 * template, else the types seen under its field name, else int32 / int64 / double by value.
 * ctx: { hints: Map(name -> {type, widen}), names: Map(name -> type), byId: Map(key -> doc) }
 */
function typed(v, t, ctx, key) {
  if (typeof v === 'number') {
    let ty = numType(t);
    if (ty && plain(t) === v) return t;
    const h = ctx.hints && ctx.hints.get(key);
    if (h && (!h.widen || !ty || RANK[h.type] > RANK[ty])) ty = h.type;
    return toNum(v, ty || (ctx.names && ctx.names.get(key)));
  }
  if (v instanceof Bin) return v.bin;
  if (v === null || typeof v !== 'object' || v instanceof Date || v instanceof RegExp || v._bsontype) return v;
  if (Array.isArray(t) && !Array.isArray(v)) t = t[0];
  if (Array.isArray(v)) return v.map((x, i) => typed(x, Array.isArray(t) ? t[Math.min(i, t.length - 1)] : undefined, ctx, key));
  if (ctx.byId && v._id !== undefined) t = ctx.byId.get(keyOf(v._id)) || t;
  const out = {};
  for (const k of Object.keys(v)) {
    if (v[k] !== undefined) out[k] = typed(v[k], t !== null && typeof t === 'object' ? t[k] : undefined, ctx, k);
  }
  return out;
}

/** A string that is equal for equal values (int 1 == double 1.0, as in MongoDB). */
const keyOf = (v) => JSON.stringify(plain(v) === undefined ? null : plain(v));

/** All values found at a dotted path, arrays on the way flattened. */
function values(v, parts) {
  if (!parts.length) return Array.isArray(v) ? v : [v];
  if (Array.isArray(v)) return /^\d+$/.test(parts[0]) ? values(v[+parts[0]], parts.slice(1)) : v.flatMap((x) => values(x, parts));
  return isObj(v) ? values(v[parts[0]], parts.slice(1)) : [];
}

function setPath(doc, path, value) {
  const parts = path.split('.');
  let d = doc;
  for (const p of parts.slice(0, -1)) d = isObj(d[p]) ? d[p] : (d[p] = {});
  d[parts[parts.length - 1]] = value;
}

// ---- storage

const dbs = new Map(); // db name -> Map(collection name -> { docs: [], indexes: [] })
const ID_INDEX = { v: 2, key: { _id: 1 }, name: '_id_' };

function getColl(db, name, create) {
  if (!dbs.has(db)) { if (!create) return undefined; dbs.set(db, new Map()); }
  const colls = dbs.get(db);
  if (!colls.has(name) && create) colls.set(name, { docs: [], indexes: [ID_INDEX] });
  return colls.get(name);
}

class CommandError extends Error {
  constructor(code, msg) { super(msg); this.code = code; }
}

/**
 * Unique-key bookkeeping over `docs` for the unique indexes among `indexes` (and _id):
 * check(doc, old) gives an errmsg when doc (replacing old, if any) would clash; add(doc, old) records it.
 */
function uniqueKeys(ns, indexes, docs) {
  const checks = indexes.filter((i) => i.unique || i.name === '_id_').map((idx) => ({ idx, seen: new Map() }));
  const keyFor = (idx, d) => {
    const parts = Object.keys(idx.key).map((f) => values(d, f.split('.')).find((x) => x !== undefined));
    return idx.sparse && parts.every((x) => x === undefined) ? [null, parts] : [keyOf(parts.map((x) => (x === undefined ? null : x))), parts];
  };
  const keys = {
    check(doc, old) {
      for (const { idx, seen } of checks) {
        const [key, parts] = keyFor(idx, doc);
        const other = key !== null && seen.get(key);
        if (other && other !== old) {
          const shown = Object.keys(idx.key).map((f, i) => `${f}: ${parts[i] === undefined ? 'null' : keyOf(parts[i])}`).join(', ');
          return `E11000 duplicate key error collection: ${ns} index: ${idx.name} dup key: { ${shown} }`;
        }
      }
      return null;
    },
    add(doc, old) {
      for (const { idx, seen } of checks) {
        const oldKey = old && keyFor(idx, old)[0];
        if (old && seen.get(oldKey) === old) seen.delete(oldKey);
        const key = keyFor(idx, doc)[0];
        if (key !== null) seen.set(key, doc);
      }
    },
  };
  docs.forEach((d) => keys.add(d));
  return keys;
}

/** Stores `doc` (in place of `old`, if given) unless a unique index refuses it: then an errmsg. */
function write(coll, keys, doc, old) {
  const errmsg = keys.check(doc, old);
  if (errmsg) return errmsg;
  keys.add(doc, old);
  if (old) coll.docs[coll.docs.indexOf(old)] = doc;
  else coll.docs.push(doc);
  return null;
}

// ---- $text search (mingo knows no $text): any indexed word matches; score = words matched

const words = (s) => s.normalize('NFD').replace(/[\u0300-\u036f]/g, '').replace(/đ/gi, 'd').toLowerCase()
  .split(/[^\p{L}\p{N}]+/u).filter(Boolean);

function textOf(v) {
  if (typeof v === 'string') return [v];
  if (Array.isArray(v)) return v.flatMap(textOf);
  return isObj(v) ? Object.values(v).flatMap(textOf) : [];
}

/** Splits {$text} off a filter (top level or a top-level $and): [rest of filter, search words]. */
function splitText(filter) {
  if (!filter) return [{}, null];
  if (filter.$text) {
    const { $text, ...rest } = filter;
    return [rest, words($text.$search)];
  }
  if (Array.isArray(filter.$and)) {
    const i = filter.$and.findIndex((f) => f.$text);
    if (i >= 0) {
      const $and = filter.$and.filter((_, j) => j !== i);
      return [{ ...filter, $and: $and.length ? $and : [{}] }, words(filter.$and[i].$text.$search)];
    }
  }
  return [filter, null];
}

function textScore(coll, doc, search) {
  const idx = coll.indexes.find((i) => Object.values(i.key).includes('text'));
  if (!idx) throw new CommandError(27, 'text index required for $text query');
  const fields = Object.keys(idx.key).filter((f) => idx.key[f] === 'text');
  const strings = fields.includes('$**') ? textOf(doc) : fields.flatMap((f) => values(doc, f.split('.')).flatMap(textOf));
  const wanted = new Set(search);
  return strings.flatMap(words).filter((w) => wanted.has(w)).length;
}

/** Replaces {$meta: "textScore"} by the hidden score field, in sorts and expressions. */
function metaToScore(spec, isSort) {
  const isMeta = (v) => isObj(v) && v.$meta === 'textScore';
  if (isSort) {
    const out = {};
    for (const [k, v] of Object.entries(spec)) if (isMeta(v)) out[SCORE] = -1; else out[k] = v;
    return out;
  }
  if (isMeta(spec)) return '$' + SCORE;
  if (Array.isArray(spec)) return spec.map((x) => metaToScore(x));
  if (!isObj(spec)) return spec;
  const out = {};
  for (const [k, v] of Object.entries(spec)) out[k] = k === '$sort' ? metaToScore(v, true) : metaToScore(v);
  return out;
}

// ---- reading

/** Matching documents as [{ t: typed stored doc, p: plain copy }], sorted. */
function select(coll, filter, sort) {
  if (!coll) return [];
  const [rest, search] = splitText(filter);
  let entries = coll.docs.map((t) => ({ t, p: plain(t) }));
  if (search) {
    for (const e of entries) e.p[SCORE] = textScore(coll, e.t, search);
    entries = entries.filter((e) => e.p[SCORE] > 0);
  }
  const query = new mingo.Query(plain(rest));
  entries = entries.filter((e) => query.test(e.p));
  if (sort && Object.keys(sort).length) {
    const byPlain = new Map(entries.map((e) => [e.p, e]));
    entries = mingo.find(entries.map((e) => e.p), {}).sort(plain(metaToScore(sort, true))).all().map((p) => byPlain.get(p));
  }
  return entries;
}

/** Applies a find projection ({$meta: "textScore"} fields included) to one entry. */
function project(e, projection) {
  if (!projection || !Object.keys(projection).length) return e.t;
  const spec = {};
  const metas = [];
  for (const [k, v] of Object.entries(projection)) if (isObj(v) && v.$meta) metas.push(k); else spec[k] = v;
  let out = e.t;
  if (Object.keys(spec).length) {
    const p = mingo.find([e.p], {}, plain(spec)).next();
    delete p[SCORE];
    out = typed(p, e.t, {});
  }
  if (metas.length) {
    out = { ...out };
    for (const k of metas) out[k] = new Double(e.p[SCORE] || 0);
  }
  return out;
}

// ---- cursors

const cursors = new Map();
let nextCursorId = 1;

function cursorReply(ns, docs, batchSize, singleBatch) {
  const n = batchSize > 0 ? batchSize : docs.length;
  let id = 0;
  if (!singleBatch && docs.length > n) {
    id = nextCursorId++;
    cursors.set(id, { ns, docs, pos: n });
  }
  return { cursor: { firstBatch: docs.slice(0, n), id: Long.fromNumber(id), ns }, ok: 1 };
}

// ---- writing

/** The update for mingo (plain, $setOnInsert folded into $set on upsert) and type hints. */
function modifier(u, upsert) {
  const mod = {};
  const hints = new Map();
  const hint = (v, key, widen) => {
    const ty = numType(v);
    if (ty) hints.set(key, { type: ty, widen });
    else if (Array.isArray(v)) v.forEach((x) => hint(x, key, widen));
    else if (isObj(v)) for (const k of Object.keys(v)) if (k === '$each' || !k.startsWith('$')) hint(v[k], k === '$each' ? key : k, widen);
  };
  for (const [op, fields] of Object.entries(u)) {
    if (op === '$setOnInsert' && !upsert) continue;
    const target = op === '$setOnInsert' ? '$set' : op;
    mod[target] = { ...mod[target], ...plain(fields) };
    if (['$pull', '$pullAll', '$unset', '$rename', '$currentDate'].includes(op)) continue;
    for (const [path, v] of Object.entries(fields)) {
      hint(v, path.split('.').filter((s) => !s.startsWith('$') && !/^\d+$/.test(s)).pop(), ['$inc', '$mul', '$min', '$max'].includes(op));
    }
  }
  return [mod, hints];
}

const isReplacement = (u) => !Object.keys(u).some((k) => k.startsWith('$'));

/** Applies update `u` to typed doc `t` (plain copy `p`), returning the new typed doc or null if unchanged. */
function applyUpdate(t, p, u, arrayFilters, upsert) {
  if (Array.isArray(u)) throw new CommandError(2, 'pipeline updates are not supported by this stand-in');
  if (isReplacement(u)) {
    const next = { _id: t._id, ...u };
    if (t._id === undefined) delete next._id;
    return keyOf(next) === keyOf(t) ? null : next;
  }
  const [mod, hints] = modifier(u, upsert);
  if (!Object.keys(mod).length) return null;
  delete p[SCORE];
  const changed = mingo.update(p, mod, plain(arrayFilters));
  return changed.length || upsert ? typed(p, t, { hints, names: collectNames(t, new Map()) }) : null;
}

/** The document an upsert starts from: the equality fields of its filter. */
function seed(filter, doc = {}) {
  for (const [k, v] of Object.entries(filter || {})) {
    if (k === '$and') v.forEach((f) => seed(f, doc));
    else if (k.startsWith('$')) continue;
    else if (isObj(v) && Object.keys(v).some((x) => x.startsWith('$'))) { if (v.$eq !== undefined) setPath(doc, k, v.$eq); }
    else setPath(doc, k, v);
  }
  return doc;
}

function upsertDoc(q, u, arrayFilters) {
  let doc;
  if (!Array.isArray(u) && isReplacement(u)) doc = { ...u };
  else {
    const base = seed(q);
    doc = applyUpdate(base, plain(base), u, arrayFilters, true) || base;
  }
  if (doc._id === undefined) doc._id = seed(q)._id !== undefined ? seed(q)._id : new ObjectId();
  const { _id, ...rest } = doc;
  return { _id, ...rest };
}

// ---- commands: each gets (cmd typed as received, cmd as plain values, db name)

const ok = (extra) => ({ ...extra, ok: 1 });
const nsOf = (db, c) => `${db}.${c}`;

function hello() {
  return ok({
    helloOk: true, ismaster: true, isWritablePrimary: true, secondary: false,
    setName: 'rs0', hosts: [ADDRESS], primary: ADDRESS, me: ADDRESS,
    maxBsonObjectSize: 16777216, maxMessageSizeBytes: 48000000, maxWriteBatchSize: 100000,
    localTime: new Date(), logicalSessionTimeoutMinutes: 30, connectionId: 1,
    minWireVersion: 0, maxWireVersion: 17, readOnly: false,
  });
}

const commands = {
  hello, isMaster: hello, ismaster: hello,
  ping: () => ok(),
  buildInfo: () => ok({ version: '6.0.0', versionArray: [6, 0, 0, 0], maxBsonObjectSize: 16777216 }),
  getLastError: () => ok({ err: null, n: 0 }),
  endSessions: () => ok(),
  commitTransaction: () => ok(),
  abortTransaction: () => ok(),

  find(cmd, c, db) {
    const coll = getColl(db, c.find);
    let entries = select(coll, c.filter, c.sort).slice(c.skip || 0);
    if (c.limit) entries = entries.slice(0, Math.abs(c.limit));
    const docs = entries.map((e) => project(e, cmd.projection));
    return cursorReply(nsOf(db, c.find), docs, c.batchSize, c.singleBatch || c.limit < 0);
  },

  getMore(cmd, c, db) {
    const cur = cursors.get(c.getMore);
    if (!cur) throw new CommandError(43, `cursor id ${c.getMore} not found`);
    const batch = cur.docs.slice(cur.pos, c.batchSize > 0 ? cur.pos + c.batchSize : undefined);
    cur.pos += batch.length;
    const done = cur.pos >= cur.docs.length;
    if (done) cursors.delete(c.getMore);
    return ok({ cursor: { nextBatch: batch, id: Long.fromNumber(done ? 0 : c.getMore), ns: cur.ns } });
  },

  killCursors(cmd, c) {
    const killed = c.cursors.filter((id) => cursors.delete(id));
    const notFound = c.cursors.filter((id) => !killed.includes(id));
    return ok({ cursorsKilled: killed.map((id) => Long.fromNumber(id)), cursorsNotFound: notFound.map((id) => Long.fromNumber(id)), cursorsAlive: [], cursorsUnknown: [] });
  },

  insert(cmd, c, db) {
    const ns = nsOf(db, c.insert);
    const coll = getColl(db, c.insert, true);
    const keys = uniqueKeys(ns, coll.indexes, coll.docs);
    const writeErrors = [];
    let n = 0;
    for (const [index, d] of (cmd.documents || []).entries()) {
      const doc = d._id === undefined ? { _id: new ObjectId(), ...d } : d;
      const errmsg = write(coll, keys, doc);
      if (errmsg) { writeErrors.push({ index, code: 11000, errmsg }); if (c.ordered !== false) break; } else n++;
    }
    return ok(writeErrors.length ? { n, writeErrors } : { n });
  },

  update(cmd, c, db) {
    const ns = nsOf(db, c.update);
    const coll = getColl(db, c.update, true);
    const keys = uniqueKeys(ns, coll.indexes, coll.docs);
    const writeErrors = [];
    const upserted = [];
    let n = 0;
    let nModified = 0;
    for (const [index, up] of (cmd.updates || []).entries()) {
      const matches = select(coll, plain(up.q));
      let errmsg = null;
      if (!matches.length && up.upsert) {
        const doc = upsertDoc(up.q, up.u, up.arrayFilters);
        errmsg = write(coll, keys, doc);
        if (!errmsg) { n++; upserted.push({ index, _id: doc._id }); }
      }
      for (const e of up.multi ? matches : matches.slice(0, 1)) {
        n++;
        const next = applyUpdate(e.t, e.p, up.u, up.arrayFilters, false);
        if (next && (errmsg = write(coll, keys, next, e.t))) break;
        if (next) nModified++;
      }
      if (errmsg) { writeErrors.push({ index, code: 11000, errmsg }); if (c.ordered !== false) break; }
    }
    return ok({ n, nModified, ...(upserted.length && { upserted }), ...(writeErrors.length && { writeErrors }) });
  },

  delete(cmd, c, db) {
    const coll = getColl(db, c.delete);
    let n = 0;
    for (const del of c.deletes || []) {
      const matches = select(coll, del.q).map((e) => e.t);
      const gone = new Set(del.limit === 1 ? matches.slice(0, 1) : matches);
      if (gone.size) coll.docs = coll.docs.filter((d) => !gone.has(d));
      n += gone.size;
    }
    return ok({ n });
  },

  findAndModify(cmd, c, db) {
    const ns = nsOf(db, c.findAndModify);
    const coll = getColl(db, c.findAndModify, true);
    const keys = uniqueKeys(ns, coll.indexes, coll.docs);
    const [e] = select(coll, c.query, c.sort);
    const show = (t) => (t ? project({ t, p: plain(t) }, cmd.fields) : null);
    if (c.remove) {
      if (e) coll.docs = coll.docs.filter((d) => d !== e.t);
      return ok({ lastErrorObject: { n: e ? 1 : 0 }, value: e ? show(e.t) : null });
    }
    if (!e) {
      if (!c.upsert) return ok({ lastErrorObject: { n: 0, updatedExisting: false }, value: null });
      const doc = upsertDoc(cmd.query || {}, cmd.update, cmd.arrayFilters);
      const errmsg = write(coll, keys, doc);
      if (errmsg) throw new CommandError(11000, errmsg);
      return ok({ lastErrorObject: { n: 1, updatedExisting: false, upserted: doc._id }, value: c.new ? show(doc) : null });
    }
    const next = applyUpdate(e.t, e.p, cmd.update, cmd.arrayFilters, false);
    const errmsg = next && write(coll, keys, next, e.t);
    if (errmsg) throw new CommandError(11000, errmsg);
    return ok({ lastErrorObject: { n: 1, updatedExisting: true }, value: show(c.new ? next || e.t : e.t) });
  },

  aggregate(cmd, c, db) {
    const ctx = { names: new Map(), byId: new Map() };
    const load = (name) => {
      const docs = (getColl(db, name) || { docs: [] }).docs;
      for (const d of docs) { collectNames(d, ctx.names); ctx.byId.set(keyOf(d._id), d); }
      return docs;
    };
    const coll = getColl(db, c.aggregate);
    load(c.aggregate);
    let pipeline = c.pipeline || [];
    let input;
    if (pipeline.length && pipeline[0].$match && splitText(pipeline[0].$match)[1]) {
      input = select(coll, pipeline[0].$match).map((e) => e.p);
      pipeline = pipeline.slice(1);
    } else input = (coll ? coll.docs : []).map(plain);
    const out = mingo.aggregate(input, metaToScore(pipeline), { collectionResolver: (name) => load(name).map(plain) });
    // As in MongoDB: _id leads each output document (mingo's $project puts it last) and a
    // {$meta: "textScore"} field is a double.
    const metas = (v, m) => { for (const [k, x] of Object.entries(v)) if (isObj(x) && x.$meta === 'textScore') m.set(k, { type: 'Double' }); else if (isObj(x) || Array.isArray(x)) metas(x, m); return m; };
    ctx.hints = metas(pipeline, new Map());
    const docs = out.map((d) => { delete d[SCORE]; const { _id, ...rest } = d; return typed(_id === undefined ? rest : { _id, ...rest }, undefined, ctx); });
    return cursorReply(nsOf(db, c.aggregate), docs, c.cursor && c.cursor.batchSize, false);
  },

  count(cmd, c, db) {
    const n = Math.max(0, select(getColl(db, c.count), c.query).length - (c.skip || 0));
    return ok({ n: c.limit ? Math.min(n, Math.abs(c.limit)) : n });
  },

  distinct(cmd, c, db) {
    const seen = new Map();
    for (const e of select(getColl(db, c.distinct), c.query)) {
      for (const v of values(e.t, c.key.split('.'))) if (v !== undefined && !seen.has(keyOf(v))) seen.set(keyOf(v), v);
    }
    return ok({ values: [...seen.values()] });
  },

  create(cmd, c, db) {
    if (getColl(db, c.create)) throw new CommandError(48, `Collection ${nsOf(db, c.create)} already exists.`);
    getColl(db, c.create, true);
    return ok();
  },

  createIndexes(cmd, c, db) {
    const ns = nsOf(db, c.createIndexes);
    const existed = !!getColl(db, c.createIndexes);
    const coll = getColl(db, c.createIndexes, true);
    const before = coll.indexes.length;
    for (const spec of c.indexes) {
      const name = spec.name || Object.entries(spec.key).map(([k, v]) => `${k}_${v}`).join('_');
      if (coll.indexes.some((i) => i.name === name)) continue;
      const idx = { v: 2, ...spec, name };
      const keys = uniqueKeys(ns, [idx], []);
      for (const d of coll.docs) {
        const errmsg = keys.check(d);
        if (errmsg) throw new CommandError(11000, errmsg);
        keys.add(d);
      }
      coll.indexes.push(idx);
    }
    return ok({ createdCollectionAutomatically: !existed, numIndexesBefore: before, numIndexesAfter: coll.indexes.length });
  },

  listIndexes(cmd, c, db) {
    const coll = getColl(db, c.listIndexes);
    if (!coll) throw new CommandError(26, `ns does not exist: ${nsOf(db, c.listIndexes)}`);
    return cursorReply(nsOf(db, c.listIndexes), coll.indexes, c.cursor && c.cursor.batchSize, false);
  },

  listCollections(cmd, c, db) {
    const infos = [...(dbs.get(db) || new Map()).keys()].map((name) => ({
      name, type: 'collection', options: {}, info: { readOnly: false }, idIndex: ID_INDEX,
    }));
    const query = new mingo.Query(c.filter || {});
    return cursorReply(`${db}.$cmd.listCollections`, infos.filter((i) => query.test(i)), c.cursor && c.cursor.batchSize, false);
  },

  drop(cmd, c, db) {
    const coll = getColl(db, c.drop);
    if (coll) dbs.get(db).delete(c.drop);
    return ok({ ns: nsOf(db, c.drop), nIndexesWas: coll ? coll.indexes.length : 0 });
  },

  dropDatabase(cmd, c, db) {
    dbs.delete(db);
    return ok({ dropped: db });
  },
};

function run(cmd) {
  const name = Object.keys(cmd)[0];
  const handler = Object.prototype.hasOwnProperty.call(commands, name) ? commands[name] : null;
  try {
    if (!handler) throw new CommandError(59, `no such command: '${name}'`);
    return handler(cmd, plain(cmd), cmd.$db || 'admin');
  } catch (err) {
    return { ok: 0, errmsg: err.message, code: typeof err.code === 'number' ? err.code : 2, codeName: err.code === 59 ? 'CommandNotFound' : undefined };
  }
}

// ---- wire protocol

const OP_REPLY = 1;
const OP_QUERY = 2004;
const OP_MSG = 2013;
const READ = { promoteValues: false, bsonRegExp: true };
let nextRequestId = 1;

function frame(opCode, responseTo, body) {
  const head = Buffer.alloc(16);
  head.writeInt32LE(16 + body.length, 0);
  head.writeInt32LE(nextRequestId++, 4);
  head.writeInt32LE(responseTo, 8);
  head.writeInt32LE(opCode, 12);
  return Buffer.concat([head, body]);
}

const cstringEnd = (buf, at) => buf.indexOf(0, at);

/** The reply to one message (or null when none is wanted). */
function handle(msg) {
  const requestId = msg.readInt32LE(4);
  const opCode = msg.readInt32LE(12);
  if (opCode === OP_QUERY) {
    const at = cstringEnd(msg, 20) + 1 + 8; // flags, collection name, skip, return count
    let query = deserialize(msg.subarray(at, at + msg.readInt32LE(at)), READ);
    if (query.$query) query = query.$query;
    const reply = serialize(run({ ...query, $db: 'admin' }), { ignoreUndefined: true });
    const head = Buffer.alloc(20); // flags, cursor id, starting from, count
    head.writeInt32LE(1, 16);
    return frame(OP_REPLY, requestId, Buffer.concat([head, reply]));
  }
  if (opCode !== OP_MSG) return null;
  const flags = msg.readUInt32LE(16);
  const end = msg.length - (flags & 1 ? 4 : 0);
  let body = {};
  const sequences = {};
  for (let at = 20; at < end;) {
    const kind = msg[at++];
    const size = msg.readInt32LE(at);
    if (kind === 0) body = deserialize(msg.subarray(at, at + size), READ);
    else {
      const nameEnd = cstringEnd(msg, at + 4);
      const docs = [];
      for (let p = nameEnd + 1; p < at + size; p += msg.readInt32LE(p)) docs.push(deserialize(msg.subarray(p, p + msg.readInt32LE(p)), READ));
      sequences[msg.toString('utf8', at + 4, nameEnd)] = docs;
    }
    at += size;
  }
  const reply = serialize(run({ ...body, ...sequences }), { ignoreUndefined: true });
  if (flags & 2) return null; // moreToCome: the client wants no answer
  return frame(OP_MSG, requestId, Buffer.concat([Buffer.alloc(5), reply])); // flags 0, section kind 0
}

const sockets = new Set();
const server = net.createServer((socket) => {
  sockets.add(socket);
  let pending = Buffer.alloc(0);
  socket.on('data', (chunk) => {
    pending = Buffer.concat([pending, chunk]);
    while (pending.length >= 4 && pending.length >= pending.readInt32LE(0)) {
      const len = pending.readInt32LE(0);
      const msg = pending.subarray(0, len);
      pending = pending.subarray(len);
      try {
        const reply = handle(msg);
        if (reply) socket.write(reply);
      } catch (err) {
        socket.destroy(); // a message that could not be read: drop the connection
        return;
      }
    }
  });
  socket.on('error', () => socket.destroy());
  socket.on('close', () => sockets.delete(socket));
});

function stop() {
  server.close();
  for (const s of sockets) s.destroy();
  process.exit(0);
}
process.on('SIGTERM', stop);
process.on('SIGINT', stop);

server.listen(PORT, '127.0.0.1', () => console.log(`mongod stand-in listening on ${ADDRESS}`));
