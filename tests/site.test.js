// The site's own pages: session end, activity monitor and the error log.
const test = require('node:test');
const assert = require('node:assert');
const fs = require('fs');
const path = require('path');
const { spawn } = require('child_process');
const { SITE, Editor } = require('./client');

const WORK = path.join(process.env.SITE_DIR || path.join(__dirname, '../out/site'), 'work');

test('SessionEnd.aspx shows its message and the link back to the editor', async () => {
  const res = await fetch(SITE + '/SessionEnd.aspx');
  assert.strictEqual(res.headers.get('content-type'), 'text/html; charset=utf-8');
  const html = await res.text();
  assert.match(html, /Sesja wygasła, aby ponownie wypełnić wniosek proszę kliknąć link poniżej/);
  assert.match(html, /<a id="HyperLink1" href="Generator.aspx">Generator Wniosków<\/a>/);
  assert.match(html, /<\/form>\s*<\/body>\s*<\/html>\s*$/);
});

test('monitor.aspx lists the counters this host can read, rates included', async () => {
  // a busy process, so the processor time measured over the page's sampling interval is above 0
  const busy = spawn(process.execPath, ['-e', 'for (;;) {}']);
  const html = await (await fetch(SITE + '/monitor.aspx')).text();
  busy.kill();
  const rows = [...html.matchAll(/<tr><td>([^<]+)<\/td><td> ([^<]*)<\/td><\/tr>/g)];
  assert.ok(rows.length > 0, 'no counter rows');
  for (const [, name, value] of rows) {
    assert.match(name, /^\.\\[^\\]+\\./);
    assert.match(value, /^-?[\d,]+ ?[KMGT]?$/);
  }
  assert.doesNotMatch(rows.find(r => r[1] === '.\\Processor(_Total)\\% Processor Time')[2], /^0 $/);
});

test('an unhandled error is appended to the day\'s log in workDir with the session folder', async () => {
  const editor = new Editor();
  await editor.open();
  await editor.command('Row', 'Wniosek/DaneProjektu/Miejsce', '', 'not a number');
  assert.strictEqual(editor.status, 500);
  const d = new Date();
  const day = d.getFullYear() + '-' + String(d.getMonth() + 1).padStart(2, '0') + '-' + String(d.getDate()).padStart(2, '0');
  const log = fs.readFileSync(path.join(WORK, 'logTest-' + day + '.txt'), 'utf8');
  const entry = log.split('\n\n').filter(e => e.includes('FormatException')).pop();
  assert.ok(entry, 'no FormatException logged');
  assert.match(entry, /^\d{4}_\d{2}_\d{2}_\w+\n/);
});
