// Stand-in for the city's 3D model download site (not reachable here). It serves
// nyc_3dmodel_<district>.zip, a zip holding one NYC_3DModel_<DISTRICT>.3dm, for the city's 59 community
// districts (MN01-MN12, BX01-BX12, BK01-BK18, QN01-QN14, SI01-SI03) and 404 for any other name. The .3dm
// inside is a blank placeholder, not the city's model. Usage: node sitemodel.js [PORT]; 127.0.0.1 only.
const http = require('http');
const AdmZip = require('adm-zip');

const [port = 0] = process.argv.slice(2);
const districts = { mn: 12, bx: 12, bk: 18, qn: 14, si: 3 };

http.createServer((req, res) => {
  const match = /\/nyc_3dmodel_([a-z]{2})(\d{2})\.zip$/.exec(new URL(req.url, 'http://127.0.0.1').pathname);
  const number = match ? Number(match[2]) : 0;
  if (!match || number < 1 || number > (districts[match[1]] || 0)) {
    res.writeHead(404, { 'Content-Type': 'text/plain' });
    return res.end('Not Found');
  }
  const zip = new AdmZip();
  zip.addFile(`NYC_3DModel_${(match[1] + match[2]).toUpperCase()}.3dm`, Buffer.alloc(0));
  res.writeHead(200, { 'Content-Type': 'application/zip' });
  res.end(zip.toBuffer());
}).listen(Number(port), '127.0.0.1', function () {
  console.log(`listening on http://127.0.0.1:${this.address().port}/`);
});
