// Replacement for the socket.io client library that GameManager names, which NuGet does not serve.
// Only what GameManager calls; the work is handed on to NuGet's SocketIOClient (class SocketIO).
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SocketIOClient
{
    public class Client
    {
        readonly SocketIO socket;

        /// <summary>Raised for every event that arrives, with its name and arguments.</summary>
        public event EventHandler<MessageEventArgs> Message;

        public Client(string url)
        {
            socket = new SocketIO(url, new SocketIOOptions { Reconnection = false });
            socket.OnAny((name, response) => Message?.Invoke(this, new MessageEventArgs
            {
                Message = new Message { Event = name, Json = new EventJson { args = Enumerable.Range(0, response.Count).Select(i => (object)response.GetValue(i).ToString()).ToArray() } }
            }));
        }

        /// <summary>Returns once connected; where no server answers it gives up at once, and Emit then sends nothing.</summary>
        public void Connect()
        {
            var connected = new TaskCompletionSource<bool>();
            socket.OnConnected += (sender, e) => connected.TrySetResult(true);
            try
            {
                socket.ConnectAsync().Wait();
                connected.Task.Wait(socket.Options.ConnectionTimeout);
            }
            catch (AggregateException e)
            {
                Console.WriteLine("socket.io: no connection to " + socket.ServerUri + ": " + e.GetBaseException().Message);
            }
        }

        public void Emit(string name, object payload)
        {
            if (socket.Connected) socket.EmitAsync(name, payload).Wait();
        }

        public void Close()
        {
            if (socket.Connected) socket.DisconnectAsync().Wait();
        }
    }

    public class MessageEventArgs : EventArgs
    {
        public Message Message;
    }

    public class Message
    {
        public string Event;
        public EventJson Json;
    }

    public class EventJson
    {
        public object[] args;
    }
}
