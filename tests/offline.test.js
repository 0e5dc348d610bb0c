// The offline install's notice, fetched at start from the version server's stand-in.
const test = require('node:test');
const assert = require('node:assert');
const fs = require('fs');
const os = require('os');
const path = require('path');
const { spawn } = require('child_process');

const ROOT = path.join(__dirname, '..');

// Serves a copy of the staged site with the given settings; resolves to a stop function.
async function offlineSite(port, versionNo, versionServer) {
  const site = fs.mkdtempSync(path.join(os.tmpdir(), 'gwa-site-'));
  fs.cpSync(path.join(ROOT, 'out/site'), site, { recursive: true });
  const config = path.join(site, 'web.config');
  fs.writeFileSync(config, fs.readFileSync(config, 'utf8')
    .replace(/key="timeout" value="\d+"/, 'key="timeout" value="600"')
    .replace(/key="versionNo" value="[^"]*"/, `key="versionNo" value="${versionNo}"`));
  const child = spawn('bash', ['start.sh'], {
    cwd: ROOT, stdio: 'ignore',
    env: Object.assign({}, process.env, { PORT: String(port), SITE: site, VERSION_SERVER: versionServer }),
  });
  const stop = () => new Promise(resolve => { child.on('exit', resolve); child.kill('SIGTERM'); });
  for (let i = 0; i < 120; i++) {
    try {
      const res = await fetch(`http://127.0.0.1:${port}/Generator.aspx`);
      if (res.status === 200) return { html: await res.text(), stop };
    } catch (e) { /* not up yet */ }
    await new Promise(r => setTimeout(r, 1000));
  }
  await stop();
  throw new Error('the offline site did not start');
}

test('the editor shows the notice for its version, none for a version without one, and starts without the server', async () => {
  const cases = [
    ['3.2', 'on', /<div class="notice">Dostępna jest nowa wersja Generatora Wniosków Aplikacyjnych dla wersji 3\.2\.<\/div>/],
    ['3.3', 'on', null],
    ['3.2', 'off', null],
  ];
  for (const [versionNo, server, notice] of cases) {
    const site = await offlineSite(8280, versionNo, server);
    await site.stop();
    if (notice) assert.match(site.html, notice);
    else assert.doesNotMatch(site.html, /class="notice"/, versionNo + ' ' + server);
    assert.match(site.html, /name="Wniosek\/DaneProjektu\/TytulProjektu"/);
  }
});
