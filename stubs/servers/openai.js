// Stand-in for OpenAI's chat completions API: no package can do a language model's work, so it does none.
// It refuses a bearer key other than the one it was started with (HTTP 401 with error.message, as the
// service does) and otherwise answers in the chat completions shape, the reply being the user's prompt
// after the fixed instruction, in a ```json fence: here a prompt must already be a MongoDB pipeline.
// Usage: node openai.js KEY [PORT]; it listens on 127.0.0.1 only.
const http = require('http');

const [key, port = 0] = process.argv.slice(2);
const instruction = 'Convert the following prompt to a valid MongoDB pipeline specification object: ';

function send(res, status, body) {
  res.writeHead(status, { 'Content-Type': 'application/json' });
  res.end(JSON.stringify(body));
}

http.createServer((req, res) => {
  let body = '';
  req.on('data', chunk => { body += chunk; });
  req.on('end', () => {
    if (req.method !== 'POST' || !req.url.endsWith('/chat/completions')) {
      return send(res, 404, { error: { message: 'Unknown request.', type: 'invalid_request_error' } });
    }
    if (req.headers.authorization !== `Bearer ${key}`) {
      return send(res, 401, { error: { message: 'Incorrect API key provided.', type: 'invalid_request_error', code: 'invalid_api_key' } });
    }
    const request = JSON.parse(body);
    const prompt = request.messages.filter(m => m.role === 'user').map(m => m.content).join('\n');
    const content = prompt.startsWith(instruction) ? prompt.slice(instruction.length) : prompt;
    send(res, 200, {
      id: `chatcmpl-${Date.now()}`,
      object: 'chat.completion',
      created: Math.floor(Date.now() / 1000),
      model: request.model,
      choices: [{ index: 0, message: { role: 'assistant', content: '```json\n' + content + '\n```' }, finish_reason: 'stop' }],
    });
  });
}).listen(Number(port), '127.0.0.1', function () {
  console.log(`listening on http://127.0.0.1:${this.address().port}/v1/chat/completions`);
});
