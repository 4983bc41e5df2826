// Stand-in for the game's socket.io server: prints each client that connects or goes and each
// event it sends, and sends each console line "EVENT TEXT" to every client as that event.
const { Server } = require("socket.io");
const readline = require("readline");

const port = Number(process.env.PORT) || 8080;
const io = new Server(port);
console.log(`listening on ${port}`);

io.on("connection", (socket) => {
  console.log(`connected ${socket.id}`);
  socket.onAny((event, ...args) => console.log(`${socket.id} sent ${event} ${JSON.stringify(args)}`));
  socket.on("disconnect", (reason) => console.log(`disconnected ${socket.id} (${reason})`));
});

readline.createInterface({ input: process.stdin }).on("line", (line) => {
  const [event, ...text] = line.split(" ");
  if (event) io.emit(event, text.join(" "));
});
