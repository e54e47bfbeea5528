/*
 * Pairs a pipe sender and a pipe receiver into one two-way channel between two processes, keyed by
 * a process id. The Client and Server factories cross the pipe names, so one side sends on
 * "{id}.Transmission.Server" while the other receives there, and the reverse holds for
 * "{id}.Transmission.Client". Each factory starts both halves before returning. Incoming objects
 * are passed on through OnDataRecieved, and Send queues outgoing ones.
 */
using log4net;
using System;

namespace ScriptInterface
{
    public class DataTransmission
    {
        #region Client
        public static DataTransmission Client(int processId)
        {
            DataTransmission dataTransmission = new DataTransmission()
            {
                sender = new TransmissionSender($"{processId}.Transmission.Server"),
                reciever = new TransmissionReciever($"{processId}.Transmission.Client"),
            };
            dataTransmission.Start();
            return dataTransmission;
        }
        #endregion

        #region Server
        public static DataTransmission Server(int processId)
        {
            var s = new DataTransmission()
            {
                sender = new TransmissionSender($"{processId}.Transmission.Client"),
                reciever = new TransmissionReciever($"{processId}.Transmission.Server"),
            };
            s.Start();
            return s;
        }
        #endregion

        TransmissionSender sender;
        TransmissionReciever reciever;
        public event Action<object> OnDataRecieved;

        private DataTransmission() { }
        void Start()
        {
            sender.Start();
            // The handler is attached before the receiver starts, so no message it raises is
            // missed.
            reciever.Recieved += (o) =>
            {
                OnDataRecieved?.Invoke(o);
            };
            reciever.Start();
        }

        public void Send(object dataObject)
        {
            sender.Send(dataObject);
        }

        static ILog Log = LogManager.GetLogger(typeof(DataTransmission));
    }
}
