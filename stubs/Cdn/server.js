// Stands in for the two CDNs the pages load from (esm.sh for Vue, cdn.jsdelivr.net for the icon
// font), so the screens run here without the internet: HTTPS on 127.0.0.1:8443 (setting
// CDN_PORT) with a self-signed certificate, serving the same paths from the npm packages
// installed beside this file. Point a browser at it with
//   --host-resolver-rules="MAP esm.sh 127.0.0.1:8443, MAP cdn.jsdelivr.net 127.0.0.1:8443" --ignore-certificate-errors
const fs = require('fs');
const https = require('https');
const path = require('path');

const modules = path.join(__dirname, 'node_modules');
// Request path prefix → folder. esm.sh's bundler path gets the build that runs in a browser as an
// ES module (the bundler build imports packages by bare name, which a browser cannot resolve).
const routes = [
    ['/vue@3.4.27/dist/vue.esm-bundler.js', path.join(modules, 'vue/dist/vue.esm-browser.js')],
    ['/npm/@tabler/icons-webfont@latest/', path.join(modules, '@tabler/icons-webfont') + '/'],
];
const types = { '.js': 'text/javascript', '.css': 'text/css', '.woff2': 'font/woff2', '.woff': 'font/woff', '.ttf': 'font/ttf' };

https.createServer({
    key: fs.readFileSync(path.join(__dirname, 'cdn.key')),
    cert: fs.readFileSync(path.join(__dirname, 'cdn.crt')),
}, (request, response) => {
    const url = decodeURIComponent(new URL(request.url, 'https://cdn').pathname);
    const route = routes.find(([prefix]) => url.startsWith(prefix));
    const file = route && path.normalize(route[1] + url.slice(route[0].length));
    if (!file || !file.startsWith(modules) || !fs.existsSync(file) || !fs.statSync(file).isFile()) {
        response.writeHead(404).end();
        return;
    }
    response.writeHead(200, {
        'Content-Type': types[path.extname(file)] || 'application/octet-stream',
        'Access-Control-Allow-Origin': '*',
    });
    fs.createReadStream(file).pipe(response);
}).listen(Number(process.env.CDN_PORT || 8443), '127.0.0.1');
