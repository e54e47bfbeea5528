using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Model
{
    /// <summary>
    /// Klasse fuer das Sammeln von 
    /// Events die ModelItems zu denen Analysedaten  geschickt werden.
    /// Diese Events koennen
    /// dann in Pipelines aufgeschlüsselt werden, um Analysedaten von Einzelteilen
    /// für den Aspekt eines ModelItems zu bekommen.
    /// </summary>
    public class ModelItemEventCollector 
    {

        private List<ModelItemEventArgs> _eventArgsList;

        public ModelItemEventCollector()
        {
            _eventArgsList = new List<ModelItemEventArgs>();
        }

        /// <summary>
        /// Collektor nimmt Event ab
        /// Die einzelnen DataProvider haben ein AspectView Attribute was den Aspektanzeigt
        /// aus dem die Daten kommen.
        /// </summary>
        public void Add(ModelItemEventArgs modelItemEventArgs)
        {
            _eventArgsList.Add(modelItemEventArgs);
        }


        /// <summary>
        /// Returns each subject of type T1 once, in first-seen order. With no aspect names every
        /// aspect matches; otherwise only events whose AspectName is listed.
        /// </summary>
        public IEnumerable<T1> GetItemsByType<T1>(params string[] aspectNames) where T1 : ModelItem
        {
            var items = new List<T1>();
            foreach (var evt in _eventArgsList)
            {
                if (evt.Subject is T1)
                {
                    if (aspectNames.Length == 0 || aspectNames.Contains(evt.AspectName))
                    {
                        var item = evt.Subject as T1;
                        // One item may arrive through several events; duplicates are dropped by
                        // reference or Equals.
                        if (!items.Contains(item))
                        {
                            items.Add(item);
                        }
                    }
                }
            }
            return items;
        }
    }




}
