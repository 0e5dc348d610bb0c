// The editor's jobs on the server, through the page's form protocol.
const test = require('node:test');
const assert = require('node:assert');
const { execFileSync } = require('child_process');
const { SITE, P, Editor, parseXml, select, val } = require('./client');

const D = 'Wniosek/DaneProjektu/';
const OKRES = D + 'OkresRealizacjiProjektu/';
const SB = 'Wniosek/SzczegolowyBudzetProjektu/';
const BP = 'Wniosek/BudzetProjektu/KategoriaWydatku/';
const H = 'Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/';

async function withPeriod(od, doDate) {
  const e = new Editor();
  await e.open();
  await e.command('Date', '', '', '', { [OKRES + 'DataOd']: od, [OKRES + 'DataDo']: doDate });
  assert.strictEqual(e.status, 200);
  return e;
}

const live = nodes => nodes.filter(n => n.attrs.break !== '1');
const rows = (doc, csvType) => live(select(doc, SB + 'Kategoria')).filter(k => k.attrs.csvType === csvType);
const tasks = doc => rows(doc, '1');
const years = row => select(row, 'Rok').map(r => r.attrs.val);

// A complete, valid application on top of a two-year period with one task and two cost items.
const VALID = {
  [D + 'TytulProjektu']: 'Aktywni razem',
  [D + 'NumerINazwaPriorytetu']: 'VI. Rynek pracy otwarty dla wszystkich',
  [D + 'NumerINazwaDzialania']: '6.1. Poprawa dostępu do zatrudnienia oraz wspieranie aktywności zawodowej w regionie',
  [D + 'NumerINazwaPoddzialania']: '6.1.1 Wsparcie osób pozostających bez zatrudnienia na regionalnym rynku pracy',
  [D + 'Miejsce/Wojewodztwo']: 'łódzkie',
  'Wniosek/Beneficjent/Nazwa': 'Fundacja Rozwoju',
  'Wniosek/Beneficjent/NIP': '526-000-12-46',
  'Wniosek/Beneficjent/REGON': '012345678',
  'Wniosek/Beneficjent/Adres': 'ul. Piotrkowska 1, 90-001 Łódź',
  'Wniosek/Beneficjent/Email': 'biuro@fundacja.pl',
  'Wniosek/KlasyfikacjaProjektu/Bezrobotni': '20',
  'Wniosek/KlasyfikacjaProjektu/Zatrudnieni': '5',
  'Wniosek/Oswiadczenie': '1',
  [SB + 'Kategoria/Kategoria']: ['Rekrutacja', 'Ogłoszenia', 'Sprzęt'],
  [SB + 'Kategoria/PomocPubliczna']: ['T', 'N'],
  [SB + 'Kategoria/CrossFinancing']: ['N', 'T'],
  [SB + 'Kategoria/Rok/Ilosc']: ['3', '1', '2', '0'],
  [SB + 'Kategoria/Rok/CenaJednostkowa']: ['1 234,50', '100', '500', '0'],
  [SB + 'Kategoria/Rok/Suma']: ['500', '300,25'],
};

async function filledApplication() {
  const e = await withPeriod('01.03.2014', '30.06.2015');
  const task = tasks(await e.savedXml())[0];
  await e.command('Guid', SB + 'Kategoria', task.attrs.guid, '2');
  await e.command('WyliczanieSzczegolowegoBudzetu', '', '', '', VALID);
  await e.command('WyliczanieBudzetu');
  return e;
}

test('a blank application opens on the title page', async () => {
  const e = new Editor();
  await e.open();
  assert.strictEqual(e.hidden('hfIsNew'), 'New');
  assert.strictEqual(e.hidden('hfActiveDiv'), 'divTableTitle');
  assert.match(e.html, /<div id="divTableTitle" class="section">/);
  assert.strictEqual(e.value(D + 'CalyKraj'), 'N');
  assert.strictEqual(e.value(D + 'TytulProjektu'), '');
});

test('entered values are kept while moving between sections', async () => {
  const e = new Editor();
  await e.open();
  await e.section('divTableInformacjeOProjekcie');
  await e.section('divTableBeneficjent', { [D + 'TytulProjektu']: 'Aktywni razem', 'Wniosek/KlasyfikacjaProjektu/Bezrobotni': '7' });
  await e.section('divTableCharakterystyka');
  assert.match(e.html, /<div id="divTableCharakterystyka" class="section">/);
  assert.strictEqual(e.value(D + 'TytulProjektu'), 'Aktywni razem');
  assert.strictEqual(e.value('Wniosek/KlasyfikacjaProjektu/Bezrobotni'), '7');
  assert.strictEqual(e.value('Wniosek/KlasyfikacjaProjektu/Ogolem'), '7');
});

test('the period sets the year columns of both budgets and the schedule; extending and trimming keep the amounts', async () => {
  const e = await withPeriod('01.03.2014', '30.06.2015');
  let doc = await e.savedXml({ [SB + 'Kategoria/Rok/Ilosc']: ['4', '6'] });
  assert.deepStrictEqual(years(select(doc, BP + 'Kategoria')[2]), ['2014', '2015']);
  assert.deepStrictEqual(years(select(doc, SB + 'Kategoria')[2]), ['2014', '2015']);
  assert.deepStrictEqual(years(select(doc, H + 'EtapHarmonogramu')[1].children[1]), ['', '2014/2015', '2015']);
  assert.strictEqual(e.value(OKRES + 'LastDataDo'), '30.06.2015');

  await e.command('Date', '', '', '', { [OKRES + 'DataDo']: '31.12.2016' });
  doc = await e.savedXml();
  assert.deepStrictEqual(years(select(doc, SB + 'Kategoria')[2]), ['2014', '2015', '2016']);
  assert.deepStrictEqual(select(rows(doc, '2')[0], 'Rok/Ilosc').map(n => n.attrs.val), ['4', '6', '0']);
  assert.strictEqual(select(doc, H + 'EtapHarmonogramu')[1].children[1].children.length, 4);

  await e.command('Date', '', '', '', { [OKRES + 'DataDo']: '30.06.2015' });
  doc = await e.savedXml();
  assert.deepStrictEqual(select(rows(doc, '2')[0], 'Rok/Ilosc').map(n => n.attrs.val), ['4', '6']);
  assert.deepStrictEqual(years(select(doc, BP + 'Kategoria')[2]), ['2014', '2015']);
});

test('a period of at most twelve months across a year boundary ending with a quarter is built', async () => {
  const e = await withPeriod('01.04.2014', '31.03.2015');
  const doc = await e.savedXml();
  const header = select(doc, H + 'EtapHarmonogramu')[1];
  assert.deepStrictEqual(years(header.children[1]), ['', '2014/2015']);
  assert.deepStrictEqual(select(header.children[3], 'Rok')[1].children.map(o => o.attrs.val), ['4', '5', '6', '7', '8', '9', '10', '11', '12', '1', '2', '3']);
});

test('repeating rows and columns are added and removed', async () => {
  const e = new Editor();
  await e.open();
  await e.command('Row', D + 'Miejsce', '', '1', { [D + 'Miejsce/Wojewodztwo']: 'łódzkie' });
  assert.deepStrictEqual(e.values(D + 'Miejsce/Wojewodztwo'), ['łódzkie', '']);
  await e.command('Usun', D + 'Miejsce', '', '2');
  assert.deepStrictEqual(e.values(D + 'Miejsce/Wojewodztwo'), ['']);
  await e.command('Col', D + 'Miejsce', 'Gmina', '');
  assert.strictEqual(e.values(D + 'Miejsce/Gmina').length, 2);
  await e.command('RowHarmonogram', 'Wniosek/Beneficjent/Partnerzy', '', '1');
  assert.strictEqual(e.values('Wniosek/Beneficjent/Partnerzy/Nazwa').length, 1);
  await e.command('mark', 'Wniosek/Beneficjent/Partnerzy', 'color', 'command');
  const doc = await e.savedXml();
  assert.deepStrictEqual(select(doc, 'Wniosek/Beneficjent/Partnerzy').map(p => p.attrs.color), ['mark', 'mark']);
});

test('tasks are added, extended and deleted across the detailed budget, the budget and the schedule, with the schedule\'s personnel rows', async () => {
  const e = await withPeriod('01.03.2014', '30.06.2015');
  await e.command('AllRows', '', '', '', { [SB + 'Kategoria/Kategoria']: ['Rekrutacja', 'Ogłoszenia'] });
  let doc = await e.savedXml();
  const stages = () => select(doc, H + 'EtapHarmonogramu').slice(2);
  const budgetTasks = () => live(select(doc, BP + 'Kategoria')).filter(k => val(k, 'Kategoria') !== undefined && select(k, 'Kategoria')[0].attrs.desc === 'Zadanie');
  assert.strictEqual(tasks(doc).length, 2);
  assert.strictEqual(budgetTasks().length, 2);
  assert.strictEqual(stages().length, 2);
  assert.deepStrictEqual(stages().map(s => s.attrs.guidZadanie), tasks(doc).map(t => t.attrs.guid));
  assert.strictEqual(val(stages()[0], 'Etap/Opis'), 'Rekrutacja');
  assert.strictEqual(val(budgetTasks()[0], 'Kategoria'), 'Rekrutacja');

  const second = tasks(doc)[1].attrs.guid;
  await e.command('Guid', SB + 'Kategoria', second, '2');
  await e.command('WyliczanieSzczegolowegoBudzetu');
  const etap = select(stages()[1], 'Etap')[0].attrs.guid;
  await e.command('GuidHarmonogram', H + 'EtapHarmonogramu/Etap', etap, '1');
  doc = await e.savedXml();
  assert.strictEqual(select(doc, SB + 'Kategoria').filter(k => k.attrs.guid === second).length, 3);
  assert.strictEqual(select(stages()[1], 'Etap').filter(r => r.attrs.guid === etap).length, 3);
  // the task's first item keeps its N; on the new one nothing was chosen, so its Tak/Nie lists post back empty
  const items = rows(doc, '2').filter(k => k.attrs.guid === second);
  assert.deepStrictEqual(items.map(k => [val(k, 'CrossFinancing'), val(k, 'PomocPubliczna')]), [['N', 'N'], ['', '']]);

  // the task's personnel rows: a heading and one person, with the stage's guid; a person added after a longer period has its years
  const personnel = () => select(stages()[1], 'Etap').filter(r => r.attrs.guidPersonel);
  assert.deepStrictEqual(personnel().map(r => r.attrs.guidPersonel), [etap, etap]);
  await e.command('Date', '', '', '', { [OKRES + 'DataDo']: '31.12.2016' });
  await e.command('GuidHarmonogramOsoba', H + 'EtapHarmonogramu/Etap', etap, '1', { [H + 'EtapHarmonogramu/Etap/Opis']: [null, null, null, null, 'Trener'] });
  doc = await e.savedXml();
  const columns = r => select(r, 'Rok').map(y => y.children.length);
  const person = r => [r.attrs.guidPersonel, val(r, 'Opis'), columns(r)];
  const people = personnel().map(person);
  const taskColumns = columns(select(stages()[1], 'Etap')[0]);
  assert.strictEqual(taskColumns.length, 4);
  assert.deepStrictEqual(people, ['Personel', 'Trener', ''].map(o => [etap, o, taskColumns]));
  await e.command('NowyDokument');
  await e.upload('wniosek.xml', (await e.download('/Download.aspx?type=x')).body);
  doc = await e.savedXml();
  assert.deepStrictEqual(personnel().map(person), people);
  await e.command('UsunGuidPersonel', H + 'EtapHarmonogramu/Etap', '', etap);
  doc = await e.savedXml();
  assert.deepStrictEqual(select(stages()[1], 'Etap').map(r => r.attrs.guid), [etap, etap, etap]);
  assert.doesNotMatch(e.html, new RegExp('GuidHarmonogramOsoba[^)]*' + etap));

  await e.command('UsunGuid', SB + 'Kategoria', '', second);
  doc = await e.savedXml();
  assert.strictEqual(tasks(doc).length, 1);
  assert.strictEqual(budgetTasks().length, 1);
  assert.strictEqual(stages().length, 1);
  assert.strictEqual(select(doc, SB + 'Kategoria').filter(k => k.attrs.guid === second).length, 0);
});

test('the budgets and the participants are recalculated', async () => {
  const e = await filledApplication();
  const doc = await e.savedXml();
  const sum = label => select(doc, SB + 'Kategoria').find(k => val(k, 'Kategoria') === label);
  const items = rows(doc, '2');
  assert.deepStrictEqual(select(items[0], 'Rok/Lacznie').map(n => n.attrs.val), ['3703.5', '100']);
  assert.strictEqual(val(items[0], 'Razem'), '3803.5');
  assert.strictEqual(select(items[0], 'Rok/CenaJednostkowa')[0].attrs.val, '1234.50');
  assert.strictEqual(val(sum('KOSZTY BEZPOŚREDNIE (4.1.1)'), 'Razem'), '4803.5');
  assert.strictEqual(val(sum('KOSZTY POŚREDNIE (4.1.2)'), 'Razem'), '800.25');
  assert.deepStrictEqual(select(sum('KOSZTY OGÓŁEM (4.1)'), 'Rok/Suma').map(n => n.attrs.val), ['5203.5', '400.25']);
  assert.strictEqual(val(sum('KOSZTY OGÓŁEM (4.1)'), 'Razem'), '5603.75');
  assert.strictEqual(val(sum('Cross-financing w Kosztach ogółem (4.1.3)'), 'Razem'), '1000');
  assert.strictEqual(val(tasks(doc)[0], 'Razem'), '4803.5');
  const row = label => select(doc, BP + 'Kategoria').find(k => val(k, 'Kategoria') === label);
  assert.strictEqual(val(row('4.1 Koszty ogółem (4.1.1 + 4.1.2)'), 'Ogolem'), '5603.75');
  assert.strictEqual(val(row('4.4 Wnioskowane dofinansowanie [4.1 – (4.2 + 4.3 )]'), 'Ogolem'), '5603.75');
  assert.strictEqual(val(doc, 'Wniosek/KlasyfikacjaProjektu/Ogolem'), '25');
  assert.strictEqual(val(doc, 'Wniosek/BudzetProjektu/KosztNaUczestnika'), '224.15');

  // a year without costs has no cross-financing share
  await e.command('WyliczanieSzczegolowegoBudzetu', '', '', '', { [SB + 'Kategoria/Rok/Ilosc']: ['3', '0', '2', '0'], [SB + 'Kategoria/Rok/Suma']: ['500', '0'] });
  const share = select(await e.savedXml(), SB + 'Kategoria').find(k => val(k, 'Kategoria') === 'cross-financing jako % kosztów ogółem');
  assert.deepStrictEqual(select(share, 'Rok/Suma').map(n => n.attrs.val), ['19.22', '0']);
});

test('whole-country and no-partners clean the places and the partners', async () => {
  const e = new Editor();
  await e.open();
  await e.command('Row', D + 'Miejsce', '', '1', { [D + 'Miejsce/Wojewodztwo']: 'łódzkie', [D + 'Miejsce/Powiat']: 'zgierski' });
  await e.command('CalyKrajChanged', '', '', '', { [D + 'CalyKraj']: 'T' });
  assert.deepStrictEqual(e.values(D + 'Miejsce/Wojewodztwo'), ['']);
  assert.deepStrictEqual(e.values(D + 'Miejsce/Powiat'), ['']);
  await e.command('Row', 'Wniosek/Beneficjent/Partnerzy', '', '1', { 'Wniosek/Beneficjent/CzyPartnerzy': 'T' });
  await e.command('Row', 'Wniosek/Beneficjent/Partnerzy', '', '1');
  assert.strictEqual(e.values('Wniosek/Beneficjent/Partnerzy/Nazwa').length, 2);
  await e.command('ClearPartnerzy', '', '', '', { 'Wniosek/Beneficjent/CzyPartnerzy': 'N' });
  assert.strictEqual(e.values('Wniosek/Beneficjent/Partnerzy/Nazwa').length, 0);
});

test('Check reports the rule errors with the first one to focus', async () => {
  const e = new Editor();
  await e.open();
  await e.button('btnSprawdz');
  assert.strictEqual(e.hidden('hfBladObjekt'), 'Wniosek/DaneProjektu/TytulProjektu');
  assert.strictEqual(e.hidden('hfInDiv'), 'divTableInformacjeOProjekcie');
  assert.strictEqual(e.hidden('hfActiveDiv'), 'divTableInformacjeOProjekcie');
  assert.match(e.hidden('hfBlad'), /^Pole:1\.7 Tytuł projektu<br\/>Pole nie może być puste\./);
  assert.match(e.hidden('hfErrorList'), /2\.3 NIP[\s\S]*3\.2 Liczba uczestników ogółem[\s\S]*Oświadczenie/);
  assert.strictEqual(e.hidden('hfSumaKontrolna'), '');
});

test('a valid application passes Check with a checksum, and a wrong tax number is refused only for a Polish one', async () => {
  const e = await filledApplication();
  await e.button('btnSprawdz');
  assert.strictEqual(e.hidden('hfBlad'), '');
  assert.strictEqual(e.hidden('hfBladObjekt'), 'OK');
  assert.match(e.hidden('hfSumaKontrolna'), /^[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}$/);
  const doc = await e.savedXml();
  assert.strictEqual(val(doc, 'Wniosek/Czysty'), '1');

  await e.button('btnSprawdz', { 'Wniosek/Beneficjent/NIP': '526-000-12-47' });
  assert.strictEqual(e.hidden('hfBladObjekt'), 'Wniosek/Beneficjent/NIP');
  assert.match(e.hidden('hfBlad'), /Niepoprawny NIP/);
  await e.button('btnSprawdz', { 'Wniosek/Beneficjent/PolskiNip': 'N' });
  assert.strictEqual(e.hidden('hfBladObjekt'), 'OK');
});

test('Check asks for a region unless the whole country is chosen, and for a partner once partners are declared', async () => {
  const e = new Editor();
  await e.open();
  await e.button('btnSprawdz');
  assert.match(e.hidden('hfErrorList'), /1\.9 Obszar realizacji – województwo/);
  assert.doesNotMatch(e.hidden('hfErrorList'), /2\.8 Partnerzy/);
  await e.button('btnSprawdz', { [D + 'CalyKraj']: 'T', 'Wniosek/Beneficjent/CzyPartnerzy': 'T' });
  assert.doesNotMatch(e.hidden('hfErrorList'), /1\.9 Obszar realizacji/);
  assert.match(e.hidden('hfErrorList'), /2\.8 Partnerzy/);
});

test('a saved application opens again, as .xml and as .zip, with its checksum accepted, and without its budgets when their years disagree with the period', async () => {
  const e = await filledApplication();
  await e.button('btnZapiszXml');
  const xml = (await e.download('/Download.aspx?type=x')).body;
  const checksum = val(parseXml(xml.toString('utf8')), 'SumaKontrolna');
  await e.command('NowyDokument');
  assert.strictEqual(e.value(D + 'TytulProjektu'), '');

  await e.upload('wniosek.xml', xml);
  assert.match(e.html, /Suma kontrolna wczytanego dokumentu jest poprawna i wynosi: ([0-9A-F-]+)/);
  assert.strictEqual(e.html.match(/poprawna i wynosi: ([0-9A-F-]+)/)[1], checksum);
  assert.strictEqual(e.value(D + 'TytulProjektu'), 'Aktywni razem');
  assert.strictEqual(e.hidden('hfActiveDiv'), 'divTableInformacjeOProjekcie');

  const zip = execFileSync('python3', ['-c', 'import sys,zipfile,io;b=io.BytesIO();z=zipfile.ZipFile(b,"w");z.writestr("wniosek.xml",sys.stdin.buffer.read());z.close();sys.stdout.buffer.write(b.getvalue())'], { input: xml });
  const other = new Editor();
  await other.open();
  await other.upload('wniosek.zip', zip);
  assert.match(other.html, /Suma kontrolna wczytanego dokumentu jest poprawna/);
  assert.strictEqual(other.value(D + 'TytulProjektu'), 'Aktywni razem');

  // budget years that disagree with the period: the other sections open, the budgets and the schedule start anew
  await other.command('NowyDokument');
  await other.upload('inny.xml', xml.toString('utf8').replace('<DataDo val="30.06.2015"', '<DataDo val="30.06.2016"'));
  assert.match(other.html, /Odczyt danych z sekcji budżetu i harmonogramu nie był możliwy/);
  assert.strictEqual(other.value(D + 'TytulProjektu'), 'Aktywni razem');
  assert.deepStrictEqual(years(select(await other.savedXml(), SB + 'Kategoria')[2]), ['2014', '2015', '2016']);
});

test('a newer version, a broken file and a file against the schema are refused', async () => {
  const e = new Editor();
  await e.open();
  await e.button('btnZapiszXml');
  const xml = (await e.download('/Download.aspx?type=x')).body.toString('utf8');
  await e.upload('nowszy.xml', xml.replace('<NumerWersji val="3.2"', '<NumerWersji val="3.9"'));
  assert.match(e.html, /Wniosek został utworzony w nowszej wersji generatora \(3\.9\)/);
  await e.upload('zly.xml', xml.replace('<NumerWersji val="3.2"', '<NumerWersji val="x"'));
  assert.match(e.html, /Wniosek jest uszkodzony i nie może zostac otwarty w tym programie/);
  await e.upload('obcy.xml', xml.replace(/<SumaKontrolna[^>]*\/>/, ''));
  assert.match(e.html, /plik jest niezgodny ze schematem/);
  await e.upload('uciety.xml', xml.slice(0, 200));
  assert.match(e.html, /Wczytanie pliku nie było możliwe/);
  // a version without its own schema that breaks the current one: refused, and the open application stays
  await e.section('divTableInformacjeOProjekcie', { [D + 'TytulProjektu']: 'Stary' });
  await e.upload('stary.xml', xml.replace('<NumerWersji val="3.2"', '<NumerWersji val="3.1"').replace(/<Czysty[^>]*\/>/, ''));
  assert.match(e.html, /plik jest niezgodny ze schematem/);
  assert.doesNotMatch(e.html, /Dokument został wczytany/);
  assert.strictEqual(val(await e.savedXml(), D + 'TytulProjektu'), 'Stary');
});

test('a new application replaces the current one', async () => {
  const e = new Editor();
  await e.open();
  await e.section('divTableInformacjeOProjekcie', { [D + 'TytulProjektu']: 'Stary' });
  await e.command('NowyDokument');
  assert.strictEqual(e.value(D + 'TytulProjektu'), '');
  assert.strictEqual(e.hidden('hfIsNew'), 'New');
  assert.strictEqual(e.hidden('hfActiveDiv'), 'divTableTitle');
});

test('Reload.aspx reloads the dictionaries and templates and says so', async () => {
  const html = await (await fetch(SITE + '/Reload.aspx')).text();
  assert.match(html, /Słowniki oraz szablony XSLT zostały uaktualnione/);
});

test('without a session the editor goes to SessionEnd.aspx', async () => {
  const e = new Editor();
  await e.open();
  e.cookie = '';
  await e.command('Otwarty');
  assert.strictEqual(e.status, 302);
  assert.match(e.location, /SessionEnd\.aspx$/);
});
