// The printable PDF and HTML, the saved XML, the budget CSV and the preview.
const test = require('node:test');
const assert = require('node:assert');
const { execFileSync } = require('child_process');
const { SITE, Editor, parseXml, select, val } = require('./client');

const D = 'Wniosek/DaneProjektu/';
const SB = 'Wniosek/SzczegolowyBudzetProjektu/';

// A two-year application with one task and one cost item, recalculated.
async function application() {
  const e = new Editor();
  await e.open();
  await e.command('Date', '', '', '', { [D + 'OkresRealizacjiProjektu/DataOd']: '01.03.2014', [D + 'OkresRealizacjiProjektu/DataDo']: '30.06.2015' });
  await e.command('WyliczanieSzczegolowegoBudzetu', '', '', '', {
    [D + 'TytulProjektu']: 'Aktywni razem',
    'Wniosek/Beneficjent/Nazwa': 'Fundacja Rozwoju',
    [SB + 'Kategoria/Kategoria']: ['Rekrutacja', 'Ogłoszenia'],
    [SB + 'Kategoria/PomocPubliczna']: ['T'],
    [SB + 'Kategoria/JednostkaMiary']: ['szt.'],
    [SB + 'Kategoria/Rok/Ilosc']: ['3', '1'],
    [SB + 'Kategoria/Rok/CenaJednostkowa']: ['1234,50', '100'],
  });
  await e.command('WyliczanieBudzetu');
  return e;
}

test('Generate PDF gives a PDF and an HTML page of the entered values', async () => {
  const e = await application();
  await e.button('btnWygeneruj');
  assert.strictEqual(e.hidden('hfDownloadPdf'), '1');
  const pdf = await e.download('/Download.aspx?type=p');
  assert.strictEqual(pdf.body.subarray(0, 5).toString(), '%PDF-');
  const text = execFileSync('pdftotext', ['-', '-'], { input: pdf.body }).toString().replace(/\s+/g, ' ');
  assert.match(text, /Aktywni razem/);
  assert.match(text, /Fundacja Rozwoju/);
  assert.match(text, /Ogłoszenia/);
  assert.match(text, /3803\.5/);
  for (const page of ['/Download.aspx?type=h', '/DownloadCsv.aspx?type=h']) {
    const html = (await e.download(page)).body.toString('utf8');
    assert.match(html, /<html>[\s\S]*Aktywni razem[\s\S]*Fundacja Rozwoju[\s\S]*Ogłoszenia[\s\S]*<\/html>\s*$/, page);
  }
});

test('Save XML gives the application without dictionaries and errors, which opens again', async () => {
  const e = await application();
  await e.button('btnZapiszXml');
  assert.strictEqual(e.hidden('hfDownloadXml'), '1');
  const res = await e.download('/Download.aspx?type=x');
  assert.match(res.body.toString('utf8'), /^<\?xml version="1.0" encoding="utf-8"\?><Dokumenty>/);
  const doc = parseXml(res.body.toString('utf8'));
  assert.deepStrictEqual(doc.children.map(c => c.name), ['Wniosek', 'SumaKontrolna']);
  assert.strictEqual(val(doc, 'Wniosek/DaneProjektu/TytulProjektu'), 'Aktywni razem');
  const other = new Editor();
  await other.open();
  await other.upload('Wniosek.xml', res.body);
  assert.match(other.html, /Suma kontrolna wczytanego dokumentu jest poprawna i wynosi: [0-9A-F]{4}-/);
});

test('Export CSV gives the detailed budget from both download pages, each in its own format', async () => {
  const e = await application();
  await e.button('btnCsv');
  assert.strictEqual(e.hidden('hfDownloadCsv'), '1');
  const utf16 = (await e.download('/Download.aspx?type=c')).body;
  const lines = utf16.toString('utf16le').split(/\r?\n/);
  assert.ok(lines.includes('Kategoria kosztu;Cross-financing;Pomoc publiczna;Jednostka miary;;;2014;;;2015;Ogółem;'), lines.join('\n'));
  assert.ok(lines.includes('Ogłoszenia;N;T;szt.;3;1234.50;3703.5;1;100;100;3803.5;'), lines.join('\n'));
  const other = (await e.download('/DownloadCsv.aspx?type=c')).body.toString('utf8').split(/\r?\n/);
  assert.ok(other.includes('Ogłoszenia;NIE;TAK;szt.;3;1234,50;3703,5;1;100;100;3803,5;'), other.join('\n'));
  assert.ok(other.includes('KOSZTY OGÓŁEM (4.1);;;;;;3703,5;;;100;3803,5;'), other.join('\n'));
});

test('Preview shows the entered values', async () => {
  const e = await application();
  await e.button('btnPodglad');
  assert.strictEqual(e.hidden('hfPodglad'), '1');
  const html = (await e.download('/Podglad.aspx')).body.toString('utf8');
  assert.match(html, /<title>\s*Podgląd wniosku o dofinansowanie\s*<\/title>/);
  assert.match(html, /<div class="podglad">[\s\S]*Aktywni razem[\s\S]*Fundacja Rozwoju[\s\S]*Ogłoszenia/);
});

test('without a session the downloads and the preview give nothing or go to SessionEnd.aspx', async () => {
  const empty = await fetch(SITE + '/Download.aspx?type=c');
  assert.strictEqual((await empty.arrayBuffer()).byteLength, 0);
  for (const page of ['/DownloadCsv.aspx?type=c', '/Podglad.aspx']) {
    const res = await fetch(SITE + page, { redirect: 'manual' });
    assert.strictEqual(res.status, 302, page);
    assert.match(res.headers.get('location'), /SessionEnd\.aspx$/);
  }
});
