/*
 * Loopback check of the pipe classes: a sender and a receiver share one pipe name within the same
 * process, and each received object is shown as JSON in a message box.
 */
namespace ScriptInterface
{
    public class TestTransmission
    {
        public static void Test()
        {
            TransmissionSender sender = new TransmissionSender("TestTransmission.Test");
            sender.Start();
            sender.Send(new BringIDEToFront());
            sender.Send(new DebugWrite() { Message = "test" });
            sender.Send(new DebugWrite() { Message = "tes2" });

            TransmissionReciever reciever = new TransmissionReciever("TestTransmission.Test");
            reciever.Recieved += R_Recieved;
            reciever.Start();

            // Returns once all three objects have left the queue; the last may still be in
            // transit.
            sender.WaitForAll();
        }

        private static void R_Recieved(object obj)
        {
            System.Windows.Forms.MessageBox.Show(Newtonsoft.Json.JsonConvert.SerializeObject(obj));
        }
    }
}
