// The desktop programs under X: GWABrowser's window and GWAUninstall with the Windows Installer
// stand-ins, answered as a user would.
const test = require('node:test');
const assert = require('node:assert');
const fs = require('fs');
const os = require('os');
const path = require('path');
const { spawn, execFileSync } = require('child_process');

const ROOT = path.join(__dirname, '..');
const UNINSTALL = path.join(ROOT, 'GWAUninstall/bin/Debug');
const UPGRADE = '{4C667CE8-1034-44CE-974E-CD860E8C2298}';
const MAIN = '{11111111-2222-3333-4444-555555555555}';
const COMPANION = '{40247AAC-AB0D-449C-882F-90401C3351E8}';
const OTHER = '{99999999-0000-0000-0000-000000000000}';

const products = fs.mkdtempSync(path.join(os.tmpdir(), 'gwa-msi-')) + '/products.txt';
const env = Object.assign({}, process.env, {
  MSI_PRODUCTS: products,
  PATH: path.join(ROOT, 'stubs/msiexec') + ':' + process.env.PATH,
  LD_LIBRARY_PATH: UNINSTALL,
});

function install(...lines) {
  fs.writeFileSync(products, lines.map(l => l.join(' ') + '\n').join(''));
}
const installed = () => fs.readFileSync(products, 'utf8').split('\n').filter(Boolean).map(l => l.split(' ')[1]);

// The window whose title starts so, once it shows (up to 30 s).
function windowOf(title) {
  return execFileSync('timeout', ['30', 'xdotool', 'search', '--sync', '--name', '^' + title], { env }).toString().trim().split('\n')[0];
}

// Answers the dialog of that title with keys (Return takes the focused button, Tab moves on) and
// waits until it has closed.
async function answer(title, ...keys) {
  const id = windowOf(title);
  execFileSync('xdotool', ['key', '--window', id, ...keys], { env, stdio: 'ignore' });
  for (let i = 0; i < 100; i++) {
    try { execFileSync('xdotool', ['getwindowname', id], { env, stdio: 'ignore' }); } catch (e) { return; }
    await new Promise(r => setTimeout(r, 100));
  }
  throw new Error(title + ' did not close');
}

function run(exe, args, extra = {}) {
  const child = spawn('mono', [exe, ...args], { env: Object.assign({}, env, extra), stdio: 'ignore' });
  return { child, exit: new Promise(resolve => child.on('exit', code => resolve(code))) };
}
const uninstall = (...args) => run(path.join(UNINSTALL, 'GWAUninstall.exe'), args);

test('GWABrowser opens its window on the configured editor address', async () => {
  const exe = path.join(ROOT, 'GWABrowser/bin/Debug/GWABrowser.exe');
  assert.match(fs.readFileSync(exe + '.config', 'utf8'), /key="editorUrl" value="http:\/\/127\.0\.0\.1:8080\/Generator\.aspx"/);
  const { child, exit } = run(exe, []);
  try {
    const id = windowOf('Generator Wniosk');
    assert.ok(id);
    const geometry = execFileSync('xdotool', ['getwindowgeometry', id], { env }).toString();
    assert.match(geometry, /Geometry: \d+x\d+/);
  } finally {
    child.kill();
    await exit;
  }
});

test('without an argument it asks, then a temporary copy removes the companions and the main product', async () => {
  install([UPGRADE, MAIN], ['{AAAAAAAA-0000-0000-0000-000000000000}', COMPANION], ['{BBBBBBBB-0000-0000-0000-000000000000}', OTHER]);
  const { exit } = uninstall();
  await answer('Dezinstalacja', 'Return');
  assert.strictEqual(await exit, 0);
  await answer('Dezinstalacja', 'Return');
  assert.deepStrictEqual(installed(), [OTHER]);
});

test('douninstall removes the main product and reports it, or reports the error when msiexec can\'t be started', async () => {
  install([UPGRADE, MAIN], ['{AAAAAAAA-0000-0000-0000-000000000000}', COMPANION]);
  const { exit } = uninstall('douninstall');
  await answer('Dezinstalacja', 'Return');
  assert.strictEqual(await exit, 0);
  assert.deepStrictEqual(installed(), [COMPANION]);

  install([UPGRADE, MAIN]);
  const failed = run(path.join(UNINSTALL, 'GWAUninstall.exe'), ['douninstall'], { PATH: process.env.PATH });
  await answer('Problem', 'Return');
  await answer('Dezinstalacja', 'Return');
  assert.strictEqual(await failed.exit, 255);
  assert.deepStrictEqual(installed(), [MAIN]);
});

test('douninstall and douninstallall report the error when nothing is installed', async () => {
  for (const arg of ['douninstall', 'DoUninstallAll']) {
    install(['{BBBBBBBB-0000-0000-0000-000000000000}', OTHER]);
    const { exit } = uninstall(arg);
    await answer('Dezinstalacja', 'Return');
    assert.strictEqual(await exit, 255, arg);
    assert.deepStrictEqual(installed(), [OTHER]);
  }
});

test('installer returns 0 with nothing old installed, removes the old version on Yes and stops on No', async () => {
  install();
  assert.strictEqual(await uninstall('installer').exit, 0);
  install([UPGRADE, MAIN]);
  let run = uninstall('installer');
  await answer('Wykryto star', 'Tab', 'Return');
  assert.strictEqual(await run.exit, 255);
  assert.deepStrictEqual(installed(), [MAIN]);
  run = uninstall('installer');
  await answer('Wykryto star', 'Return');
  assert.strictEqual(await run.exit, 0);
  assert.deepStrictEqual(installed(), []);
});

test('an unknown argument is refused with 255', async () => {
  install([UPGRADE, MAIN]);
  const { exit } = uninstall('usun');
  await answer('Problem', 'Return');
  assert.strictEqual(await exit, 255);
  assert.deepStrictEqual(installed(), [MAIN]);
});
