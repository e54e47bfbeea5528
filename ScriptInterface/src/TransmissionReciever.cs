/*
 * Carries objects one way over a named pipe as JSON, with one connection per message. The sender
 * queues objects, and a background loop hands each one to its own task. That task connects, writes
 * an envelope holding the type name and the JSON, then closes; an AutoResetEvent paces the loop on
 * those sends. The receiver loops on a fresh server stream and reads until the client closes. It
 * then resolves the type name in the assembly holding TransmissionBase and raises Recieved on a
 * separate task. Both sides run until their stop flag is set and checked between messages.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ScriptInterface
{
    public class TransmissionBase
    {
        /// <summary>
        /// Set by Stop and read by the background loops only between messages, so stopping takes
        /// effect after the current one.
        /// </summary>
        protected bool stop;
        protected string pipeName;

        public TransmissionBase(string pipeName)
        {
            this.pipeName = pipeName;
        }

        /// <summary>
        /// Wire envelope: Type is the sent object's full type name and Data is that object
        /// serialized to JSON separately, so the payload is JSON nested as a string inside JSON.
        /// </summary>
        protected class TransmissionInfo
        {
            public string Type;
            public string Data;
        }
    }

    public class TransmissionReciever : TransmissionBase
    {
        /// <summary>
        /// Raised on a thread-pool task per message, so handlers run off the receive loop and may
        /// run out of order for messages arriving close together.
        /// </summary>
        public event Action<object> Recieved;
        public TransmissionReciever(string pipeName) : base(pipeName)
        {
        }

        /// <summary>
        /// A loop blocked in WaitForConnection keeps waiting; it sees the flag only after one more
        /// client connects.
        /// </summary>
        public void Stop()
        {
            stop = true;
        }

        public void Start()
        {
            stop = false;
            Task.Factory.StartNew(() =>
            {
                Receive();
            });
        }

        /// <summary>
        /// A failure on one message is logged, and the loop builds a new pipe for the next one.
        /// </summary>
        private void Receive()
        {
            while (!stop)
            {
                try
                {
                    ReadFromPipe();
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex);
                }
            }
        }

        private void ReadFromPipe()
        {
            object info;
            // One pipe instance per message: the server accepts a single client, reads one
            // message, then is disposed and recreated by the Receive loop. Byte mode, as Mono
            // supports no message mode on Unix.
            using (NamedPipeServerStream pipeStream = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.None))
            {
                pipeStream.WaitForConnection();
                StringBuilder sb = new StringBuilder();
                try
                {
                    string line = string.Empty;
                    var buffer = new byte[1024];
                    // The sender closes its end after its one message, so reads continue until
                    // Read returns 0.
                    int bytesRead;
                    while ((bytesRead = pipeStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        line = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                        sb.Append(line);
                    }
                }
                finally
                {
                    pipeStream.Close();
                    pipeStream.Dispose();
                }
                var json = sb.ToString();
                // An empty read, as when a client connects and closes without writing, is dropped.
                if (!string.IsNullOrEmpty(json))
                {
                    var si = JsonConvert.DeserializeObject<TransmissionInfo>(json);
                    // GetType with throwOnError false gives null for an unknown name;
                    // "ScriptInterface.DebugWrite" resolves only while that class sits in the same
                    // assembly as TransmissionBase.
                    var infoType = string.IsNullOrEmpty(si?.Type) ? null : typeof(TransmissionBase).Assembly.GetType(si.Type, false);
                    if (infoType == null)
                    {
                        Log.Warn($"Unknown transmission type: {si?.Type}");
                        return;
                    }
                    info = JsonConvert.DeserializeObject(si.Data, infoType);
                    // The handler runs on its own task so the loop can create the next pipe at
                    // once.
                    Task.Factory.StartNew(() =>
                    {
                        Recieved?.Invoke(info);
                    });
                }
            }
        }

        static ILog Log = LogManager.GetLogger(typeof(TransmissionReciever));
    }

    public class TransmissionSender : TransmissionBase
    {
        object threadLock = new object();
        Queue<object> objectQueue = new Queue<object>();
        /// <summary>
        /// Created signaled, so the first WaitOne returns at once; after that, each WaitOne waits
        /// for the Set from a finished send.
        /// </summary>
        AutoResetEvent reset = new System.Threading.AutoResetEvent(true);
        public TransmissionSender(string pipeName) : base(pipeName)
        {
        }
        
        /// <summary>
        /// Polls the queue every 10 ms; nothing queued by Send leaves before this has run.
        /// </summary>
        public void Start()
        {
            stop = false;
            Task.Factory.StartNew(() =>
            {
                while (!stop)
                {
                    System.Threading.Thread.Sleep(10);
                    if (objectQueue.Count > 0)
                    {
                        object infoObject = null;
                        lock (threadLock)
                        {
                            infoObject = objectQueue.Dequeue();
                        }
                        Task.Factory.StartNew(() =>
                        {
                            SendToPipe(infoObject);
                        });
                        reset.WaitOne();
                    }
                }
            });
        }

        /// <summary>
        /// Objects not yet taken stay in the queue.
        /// </summary>
        public void Stop()
        {
            stop = true;
        }

        public void Send(object obj)
        {
            lock (threadLock)
            {
                objectQueue.Enqueue(obj);
            }
        }

        private void SendToPipe(object obj)
        {
            try
            {
                TrySendToPipe(obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }
        }

        private void TrySendToPipe(object obj)
        {
            // Connect without a timeout blocks until the receiver's server stream is waiting.
            using (var pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation))
            {
                try
                {
                    pipeClient.Connect();
                    if (pipeClient.IsConnected)
                    {
                        // A DebugWrite with Message "test" becomes Type
                        // "ScriptInterface.DebugWrite" and Data {"Message":"test"}, stored as a
                        // string.
                        var json = JsonConvert.SerializeObject(new TransmissionInfo() { Data = JsonConvert.SerializeObject(obj), Type = obj.GetType().FullName });
                        var bytes = Encoding.UTF8.GetBytes(json);
                        pipeClient.Write(bytes, 0, bytes.Length);
                    }
                }
                finally
                {
                    pipeClient.Close();
                    pipeClient.Dispose();
                    // Set runs in finally, so the sending loop resumes even when connecting or
                    // writing throws.
                    reset.Set();
                }
            }
        }

        /// <summary>
        /// Polls every 50 ms until the queue is empty, which means every object has been dequeued,
        /// not that its send finished.
        /// </summary>
        internal void WaitForAll()
        {
            while (true)
            {
                lock (objectQueue)
                {
                    if (objectQueue.Count == 0)
                    {
                        break;
                    }
                }
                Thread.Sleep(50);
            }
        }

        static ILog Log = LogManager.GetLogger(typeof(TransmissionSender));
    }
}
