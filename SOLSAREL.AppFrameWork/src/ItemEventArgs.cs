/*
 * Event arguments that carry the node an event is about, a string event type (such as one of
 * JD2Node.EventTypes or a property name) and optional extra data. The non-generic form fixes the
 * node type to JD2Node and lets the data default to null.
 */
using System;


namespace SOLSAREL.AppFrameWork
{
    public  class ItemEventArgs  : ItemEventArgsT<JD2Node>
    {
        public ItemEventArgs(JD2Node subject, string eventType, object eventData = null)
            : base(subject,eventType,eventData)
        {

        }
    }

    public class ItemEventArgsT<T>  : EventArgs where T : JD2Node
    {
        string _eventType;
        T _subject;
        object _eventData;


        public ItemEventArgsT(T subject, string eventType, object eventData)
        {
            this._subject = subject;
            this._eventType = eventType;
            _eventData = eventData;
        }
        public object EventData
        {
            get { return _eventData; }
        }

        public T Subject
        {
            get { return _subject; }
        }

        public string EventType
        {
            get { return _eventType; }
        }
    }
}
