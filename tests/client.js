// An HTTP client for the editor that posts what the page's own form posts: every named field of
// the last page, in document order, with the changes a test makes.
const SITE = process.env.SITE_URL || 'http://127.0.0.1:8180';
const P = 'ctl00$ContentPlaceHolder1$';

function decode(s) {
  return s.replace(/&(#x?[0-9a-f]+|amp|lt|gt|quot|apos);/gi, (m, e) =>
    e[0] === '#' ? String.fromCodePoint(parseInt(e.slice(1).replace(/^x/i, ''), /^#x/i.test(e) ? 16 : 10))
      : { amp: '&', lt: '<', gt: '>', quot: '"', apos: "'" }[e.toLowerCase()]);
}

function attr(tag, name) {
  const m = tag.match(new RegExp('\\s' + name + '="([^"]*)"', 'i'));
  return m ? decode(m[1]) : null;
}

// [name, value] of each field the browser would send, in document order.
function formFields(html) {
  const fields = [];
  const tag = '(?:[^>"]|"[^"]*")*>';
  const re = new RegExp('<input\\b' + tag + '|<select\\b' + tag + '[\\s\\S]*?</select>|<textarea\\b' + tag + '[\\s\\S]*?</textarea>', 'gi');
  for (const [tag] of html.matchAll(re)) {
    const name = attr(tag, 'name');
    if (!name) continue;
    if (/^<select/i.test(tag)) {
      const options = [...tag.matchAll(/<option\b[^>]*>/gi)].map(o => o[0]);
      const chosen = options.find(o => /\sselected/i.test(o)) || options[0];
      fields.push([name, chosen ? attr(chosen, 'value') : '']);
    } else if (/^<textarea/i.test(tag)) {
      fields.push([name, decode(tag.replace(/^<textarea(?:[^>"]|"[^"]*")*>|<\/textarea>$/gi, ''))]);
    } else {
      const type = (attr(tag, 'type') || 'text').toLowerCase();
      if (['button', 'submit', 'file', 'checkbox', 'radio', 'image'].includes(type)) continue;
      fields.push([name, attr(tag, 'value') || '']);
    }
  }
  return fields;
}

class Editor {
  constructor() { this.cookie = ''; this.html = ''; }

  async request(path, options = {}) {
    const headers = Object.assign({ cookie: this.cookie }, options.headers || {});
    const res = await fetch(SITE + path, Object.assign({}, options, { headers }));
    const set = res.headers.get('set-cookie');
    if (set) this.cookie = set.split(';')[0];
    return res;
  }

  async open() {
    const res = await this.request('/Generator.aspx');
    this.html = await res.text();
    return res;
  }

  // All values the page holds under a field name, in document order.
  values(name) {
    return formFields(this.html).filter(f => f[0] === name).map(f => f[1]);
  }

  value(name) { return this.values(name)[0]; }

  hidden(id) { return this.value(P + id); }

  // Posts the form with __EVENTTARGET set to target; changes maps a field name to a value, or to
  // an array of values for a repeated name (null keeps that one).
  async post(target, changes = {}, extra = {}) {
    const fields = formFields(this.html);
    const seen = {};
    for (const f of fields) {
      const k = seen[f[0]] = (seen[f[0]] || 0);
      seen[f[0]]++;
      const c = changes[f[0]];
      if (c === undefined) continue;
      if (Array.isArray(c)) { if (c[k] !== undefined && c[k] !== null) f[1] = String(c[k]); } else if (k === 0) f[1] = String(c);
    }
    const set = (n, v) => { const f = fields.find(x => x[0] === n); if (f) f[1] = v; else fields.push([n, v]); };
    set('__EVENTTARGET', target);
    set('__EVENTARGUMENT', '');
    for (const [n, v] of Object.entries(extra)) set(n, v);
    const body = fields.map(([n, v]) => encodeURIComponent(n) + '=' + encodeURIComponent(v)).join('&');
    const res = await this.request('/Generator.aspx', {
      method: 'POST', body, redirect: 'manual',
      headers: { 'content-type': 'application/x-www-form-urlencoded' },
    });
    this.status = res.status;
    this.location = res.headers.get('location');
    this.html = await res.text();
    return this;
  }

  // A txtAdd command, as the page's script sends it.
  command(mod, add = '', col = '', num = '', changes = {}) {
    return this.post(P + 'txtAdd', changes, {
      [P + 'txtAddMod']: mod, [P + 'txtAdd']: add, [P + 'txtAddCol']: col, [P + 'txtNumRows']: num,
    });
  }

  section(div, changes = {}) {
    return this.post(P + 'txtAdd', changes, {
      [P + 'hfActiveDiv']: div, [P + 'txtAddMod']: '', [P + 'txtAdd']: '', [P + 'txtAddCol']: '', [P + 'txtNumRows']: '',
    });
  }

  button(id, changes = {}) {
    return this.post(P + id, changes, { [P + 'txtAddMod']: '', [P + 'txtAdd']: '', [P + 'txtAddCol']: '', [P + 'txtNumRows']: '' });
  }

  async download(path) {
    const res = await this.request(path, { redirect: 'manual' });
    return { status: res.status, type: res.headers.get('content-type'), location: res.headers.get('location'), body: Buffer.from(await res.arrayBuffer()) };
  }

  // The application as the server keeps it: saved by "Zapisz XML" and downloaded.
  async savedXml(changes = {}) {
    await this.button('btnZapiszXml', changes);
    return parseXml((await this.download('/Download.aspx?type=x')).body.toString('utf8'));
  }

  // Uploads a file through the page's open dialog (multipart, as the upload panel posts it).
  async upload(name, content) {
    await this.post(P + 'btnOtworz', {}, { [P + 'hfActiveDiv']: 'uploadPanel' });
    const form = new FormData();
    for (const [n, v] of formFields(this.html)) form.append(n, v);
    form.set('__EVENTTARGET', '');
    form.append(P + 'btnWyslij', 'Otwórz');
    form.append(P + 'fuPlikXml', new Blob([content]), name);
    const res = await this.request('/Generator.aspx', { method: 'POST', body: form, redirect: 'manual' });
    this.html = await res.text();
    return this;
  }
}

// The application's XML as a tree of {name, attrs, children}; it holds elements only.
function parseXml(text) {
  const root = { name: '#document', attrs: {}, children: [] };
  const stack = [root];
  for (const m of text.replace(/<\?[\s\S]*?\?>|<!--[\s\S]*?-->/g, '').matchAll(/<(\/?)([\w.:-]+)((?:\s+[\w.:-]+="[^"]*")*)\s*(\/?)>/g)) {
    if (m[1]) { stack.pop(); continue; }
    const node = { name: m[2], attrs: {}, children: [] };
    for (const a of m[3].matchAll(/([\w.:-]+)="([^"]*)"/g)) node.attrs[a[1]] = decode(a[2]);
    stack[stack.length - 1].children.push(node);
    if (!m[4]) stack.push(node);
  }
  return root.children[0];
}

// Children along a path of names from a node, e.g. select(doc, 'Wniosek/DaneProjektu').
function select(node, path) {
  return path.split('/').reduce((nodes, name) => nodes.flatMap(n => n.children.filter(c => c.name === name)), [node]);
}

function val(node, path) {
  const found = select(node, path)[0];
  return found ? found.attrs.val : undefined;
}

module.exports = { SITE, P, Editor, formFields, parseXml, select, val };
