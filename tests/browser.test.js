// The editor as a user drives it in headless Chromium: the page's own script does the posting.
const test = require('node:test');
const assert = require('node:assert');
const { chromium } = require('playwright-core');
const { SITE, parseXml, select } = require('./client');

const field = name => `[name="${name}"]`;
const D = 'Wniosek/DaneProjektu/';

test('fill, add a task with a cost item, set the period, Check shows the first error focused, the menu leaves it, then the checksum; a new end date is saved with its years', async () => {
  const browser = await chromium.launch({
    executablePath: '/usr/bin/chromium',
    args: ['--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'],
  });
  try {
    const page = await browser.newPage({ viewport: { width: 1280, height: 1000 } });
    const errors = [];
    page.on('pageerror', e => errors.push(e.message));
    // every command posts the whole page back
    const post = action => Promise.all([page.waitForNavigation(), action()]);
    const choose = (name, value) => post(() => page.selectOption(field(name), value));

    await page.goto(SITE + '/Generator.aspx');
    assert.ok(await page.isVisible('#divTableTitle'));
    await post(() => page.click('text=1. Informacje o projekcie'));
    await choose(D + 'NumerINazwaPriorytetu', 'VI. Rynek pracy otwarty dla wszystkich');
    await choose(D + 'NumerINazwaDzialania', '6.1. Poprawa dostępu do zatrudnienia oraz wspieranie aktywności zawodowej w regionie');
    await choose(D + 'NumerINazwaPoddzialania', '6.1.1 Wsparcie osób pozostających bez zatrudnienia na regionalnym rynku pracy');
    await choose(D + 'Miejsce/Wojewodztwo', 'łódzkie');
    await page.fill(field(D + 'OkresRealizacjiProjektu/DataOd'), '01.03.2014');
    await page.fill(field(D + 'OkresRealizacjiProjektu/DataDo'), '30.06.2015');
    await post(() => page.press(field(D + 'OkresRealizacjiProjektu/DataDo'), 'Tab'));
    assert.strictEqual(await page.inputValue(field(D + 'OkresRealizacjiProjektu/LastDataDo')), '30.06.2015');

    await post(() => page.click('text=2. Beneficjent'));
    await page.fill(field('Wniosek/Beneficjent/Nazwa'), 'Fundacja Rozwoju');
    await page.fill(field('Wniosek/Beneficjent/NIP'), '526-000-12-46');
    await page.fill(field('Wniosek/Beneficjent/REGON'), '012345678');
    await page.fill(field('Wniosek/Beneficjent/Adres'), 'ul. Piotrkowska 1, Łódź');
    await page.fill(field('Wniosek/Beneficjent/Email'), 'biuro@fundacja.pl');
    await post(() => page.click('text=3. Charakterystyka projektu'));
    await page.fill(field('Wniosek/KlasyfikacjaProjektu/Bezrobotni'), '20');
    await page.fill(field('Wniosek/KlasyfikacjaProjektu/Zatrudnieni'), '5');
    await post(() => page.click('.menu >> text=Oświadczenie'));
    await page.check('#divTableOswiadczenie input[type=checkbox]');

    await post(() => page.click('text=Szczegółowy budżet'));
    await post(() => page.click('text=Dodaj zadanie'));
    const tasks = page.locator('tr.task ' + field('Wniosek/SzczegolowyBudzetProjektu/Kategoria/Kategoria'));
    assert.strictEqual(await tasks.count(), 2);
    await tasks.nth(0).fill('Rekrutacja');
    await tasks.nth(1).fill('Szkolenia');
    await post(() => page.locator('text=Dodaj pozycję').nth(1).click());
    const items = page.locator('tr:not(.task) ' + field('Wniosek/SzczegolowyBudzetProjektu/Kategoria/Kategoria'));
    assert.strictEqual(await items.count(), 3);
    await items.nth(2).fill('Trener');
    await page.locator(field('Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok/Ilosc')).nth(5).fill('10');
    await page.locator(field('Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok/CenaJednostkowa')).nth(5).fill('150,5');
    await post(() => page.click('#divTableSzczegolowyBudzet >> text=Przelicz budżet'));
    assert.match(await page.textContent('tr.sum:has-text("KOSZTY OGÓŁEM (4.1)")'), /1505/);

    await post(() => page.click('#gwaToolbar >> text=Sprawdź'));
    assert.match(await page.textContent('#gwaMessage'), /Pole:1\.7 Tytuł projektu\s*Pole nie może być puste\./);
    assert.ok(await page.isVisible('#divTableInformacjeOProjekcie'));
    assert.strictEqual(await page.evaluate(() => document.activeElement.id), D + 'TytulProjektu');
    await page.screenshot({ path: require('path').join(__dirname, '../out/editor-error.png') });

    await page.fill(field(D + 'TytulProjektu'), 'Aktywni razem');
    // the jump to the error is made once: the menu then shows the chosen section
    await post(() => page.click('text=2. Beneficjent'));
    assert.ok(await page.isVisible('#divTableBeneficjent'));
    assert.ok(!(await page.isVisible('#divTableInformacjeOProjekcie')));
    await post(() => page.click('#gwaToolbar >> text=Sprawdź'));
    assert.match(await page.textContent('#gwaMessage'), /Wniosek jest poprawny\. Suma kontrolna: [0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}/);

    // an end date typed just before "Zapisz XML" rebuilds the years in the one post the click sends
    await post(() => page.click('text=1. Informacje o projekcie'));
    const posts = [];
    page.on('request', r => { if (r.method() === 'POST') posts.push(r.postData()); });
    await page.fill(field(D + 'OkresRealizacjiProjektu/DataDo'), '30.06.2016');
    const [download] = await Promise.all([page.waitForEvent('download'), page.click('#gwaToolbar >> text=Zapisz XML')]);
    assert.strictEqual(posts.length, 1);
    assert.match(posts[0], /txtAddMod=DateZapiszXml/);
    const doc = parseXml(require('fs').readFileSync(await download.path(), 'utf8'));
    const years = select(select(doc, 'Wniosek/SzczegolowyBudzetProjektu/Kategoria')[2], 'Rok');
    assert.deepStrictEqual(years.map(r => r.attrs.val), ['2014', '2015', '2016']);
    assert.deepStrictEqual(errors, []);
  } finally {
    await browser.close();
  }
});
