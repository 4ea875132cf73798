// Stand-in for the MongoDB server that holds the RPLAN database (no server is served here). It answers the
// driver's OP_MSG commands: hello/isMaster, aggregate, which runs the pipeline for real with mingo over
// the collections of a data file (extended JSON, so _id are ObjectIds), and {ok: 1} to anything else.
// Usage: node mongodb.js [DATAFILE] [PORT]; DATAFILE defaults to models.json; 127.0.0.1 only.
const fs = require('fs');
const net = require('net');
const path = require('path');
const { BSON, EJSON, Long } = require('bson');
const { Aggregator } = require('mingo');

const [file = path.join(__dirname, 'models.json'), port = 0] = process.argv.slice(2);
const collections = EJSON.parse(fs.readFileSync(file, 'utf8'));
const OP_MSG = 2013;

function answer(command) {
  const name = Object.keys(command)[0];
  if (name === 'hello' || name.toLowerCase() === 'ismaster') {
    return { isWritablePrimary: true, ismaster: true, maxWireVersion: 17, minWireVersion: 0, maxBsonObjectSize: 16777216,
      maxMessageSizeBytes: 48000000, maxWriteBatchSize: 100000, localTime: new Date(), ok: 1 };
  }
  if (name === 'aggregate') {
    const documents = new Aggregator(command.pipeline).run(collections[command.aggregate] || []);
    return { cursor: { firstBatch: documents, id: Long.fromNumber(0), ns: `${command.$db}.${command.aggregate}` }, ok: 1 };
  }
  return { ok: 1 };
}

// A reply: the message header, flag bits 0 and one section of kind 0 holding the answer.
function reply(requestId, document) {
  const body = BSON.serialize(document);
  const header = Buffer.alloc(21);
  header.writeInt32LE(header.length + body.length, 0);
  header.writeInt32LE(requestId, 8);
  header.writeInt32LE(OP_MSG, 12);
  return Buffer.concat([header, body]);
}

net.createServer(socket => {
  let pending = Buffer.alloc(0);
  socket.on('error', () => {});
  socket.on('data', data => {
    pending = Buffer.concat([pending, data]);
    while (pending.length >= 4 && pending.length >= pending.readInt32LE(0)) {
      const message = pending.subarray(0, pending.readInt32LE(0));
      pending = pending.subarray(message.length);
      if (message.readInt32LE(12) !== OP_MSG) continue;
      const command = BSON.deserialize(message.subarray(21, 21 + message.readInt32LE(21)));
      let result;
      try {
        result = answer(command);
      } catch (e) {
        result = { ok: 0, errmsg: e.message, code: 2, codeName: 'BadValue' };
      }
      socket.write(reply(message.readInt32LE(4), result));
    }
  });
}).listen(Number(port), '127.0.0.1', function () {
  console.log(`listening on mongodb://127.0.0.1:${this.address().port}/`);
});
