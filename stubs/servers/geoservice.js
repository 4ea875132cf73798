// Stand-in for the NYC Planning Geoservice API (not reachable here). It answers Function_1B (address),
// Function_BBL and Function_BIN from its own small table of lots, lots.json, in the shape that Get Site
// Information reads; an unknown lot gives a blank out_bbl, and a Key other than the one it was started
// with gets HTTP 401. Usage: node geoservice.js KEY [PORT]; it listens on 127.0.0.1 only.
const http = require('http');
const lots = require('./lots.json');

const [key, port = 0] = process.argv.slice(2);
const boroughCodes = { manhattan: '1', bronx: '2', brooklyn: '3', queens: '4', 'staten island': '5' };
const text = value => String(value || '').trim().toLowerCase().replace(/\s+/g, ' ');
const borough = value => boroughCodes[text(value)] || text(value);
const pad = (value, length) => String(value || '').trim().padStart(length, '0');

const functions = {
  Function_1B: q => lots.find(lot => text(lot.houseNumber) === text(q.get('AddressNo'))
    && text(lot.street) === text(q.get('StreetName')) && lot.borough === borough(q.get('Borough'))),
  Function_BBL: q => lots.find(lot => lot.bbl === borough(q.get('Borough')) + pad(q.get('Block'), 5) + pad(q.get('Lot'), 4)),
  Function_BIN: q => lots.find(lot => lot.bin === text(q.get('BIN'))),
};

function send(res, status, body) {
  res.writeHead(status, { 'Content-Type': 'application/json' });
  res.end(JSON.stringify(body));
}

http.createServer((req, res) => {
  const url = new URL(req.url, 'http://127.0.0.1');
  const find = functions[url.pathname.split('/').pop()];
  if (!find) return send(res, 404, { message: 'Unknown function.' });
  if (url.searchParams.get('Key') !== key) return send(res, 401, { message: 'Invalid key.' });
  const lot = find(url.searchParams) || {};
  send(res, 200, {
    root: null,
    display: {
      out_hse_nbr_disp: lot.houseNumber || '',
      out_stname1: lot.street || '',
      out_boro_name1: lot.borough ? Object.keys(boroughCodes)[lot.borough - 1].toUpperCase() : '',
      out_zip_code: lot.zip || '',
      out_bbl: lot.bbl || '',
      out_bin: lot.bin || '',
      out_rpad_bldg_class: lot.buildingClass || '',
      out_num_of_bldgs: lot.buildings || '',
      out_cdta_2020: lot.cdta2020 || '',
      out_latitude: lot.latitude || '',
      out_longitude: lot.longitude || '',
    },
  });
}).listen(Number(port), '127.0.0.1', function () {
  console.log(`listening on http://127.0.0.1:${this.address().port}/geoservice/geoservice.svc/`);
});
