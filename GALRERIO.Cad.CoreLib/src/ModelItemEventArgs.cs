/*
 * Event payload for model item notifications: the object concerned, a string aspect name saying
 * what changed, and optional extra data. The two-argument constructor leaves EventData null.
 */
using System;

namespace GALRERIO.Cad.CoreLib
{
    public class ModelItemEventArgs : EventArgs
    {
        public object Subject;
        public string AspectName;
        public object EventData;

        public ModelItemEventArgs(object subject, string aspectName)
        {
            this.Subject = subject;
            this.AspectName = aspectName;
        }
        public ModelItemEventArgs(object subject, string aspectName, object eventData)
        {
            this.Subject = subject;
            this.AspectName = aspectName;
            this.EventData = eventData;
        }

        public override string ToString()
        {
            return String.Format("{0} (Subject: {1}, EventData: {2}", AspectName, Subject, EventData);
        }
    }
}
