/*
 * Holds the outcome of a model check and a simple list of such outcomes. Each outcome records the
 * checked subject, error type and kind, a description, an optional point and the local time it was
 * created. The shorter constructors chain to the five-argument one, which sets every property
 * once. The setters are private, so a result does not change after construction.
 */
using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Result of a model check.
    /// </summary>
    public class ModelVerifyResult
    {
        /// <summary>
        /// Kind defaults to ModelErrorKind.Null and location to null.
        /// </summary>
        public ModelVerifyResult(object subject, ModelErrorType errorType, string description)
            : this(subject, errorType, ModelErrorKind.Null, description, null)
        {
        }

        /// <summary>
        /// The description is subject.ToString(), so a null subject throws here.
        /// </summary>
        public ModelVerifyResult(object subject, ModelErrorType errorType, ModelErrorKind errorKind)
            : this(subject, errorType, errorKind, subject.ToString(), null)
        {
        }

        public ModelVerifyResult(object subject, ModelErrorType errorType, ModelErrorKind errorKind, string description)
            : this(subject, errorType, errorKind, description, null)
        {
        }

        public ModelVerifyResult(object subject, ModelErrorType errorType, ModelErrorKind errorKind, string description, OCgp_Pnt location)
        {
            // DateTime.Now records the local time at the moment the result is built.
            CheckAndDateTime = System.DateTime.Now;
            Subject = subject;
            ErrorType = errorType;
            ErrorKind = errorKind;
            Description = description;
            Location = location;
        }

        /// <summary>
        /// Point that lead to the result.
        /// </summary>
        public OCgp_Pnt Location
        {
            get;
            private set;
        }

        /// <summary>
        /// Kind of the result.
        /// </summary>
        public ModelErrorKind ErrorKind
        {
            get;
            private set;
        }

        /// <summary>
        /// Tpye of the result.
        /// </summary>
        public ModelErrorType ErrorType
        {
            get;
            private set;
        }

        /// <summary>
        /// Description about this result.
        /// </summary>
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// when the check was.
        /// </summary>
        public DateTime CheckAndDateTime
        {
            get;
            private set;
        }


        /// <summary>
        /// Subject (the thing that was checked)
        /// </summary>
        public object Subject
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Results keep the order in which they were added; enumeration is non-generic and yields them
    /// as objects.
    /// </summary>
    public class ModelVerifyResults : System.Collections.IEnumerable
    {
        public void Add(ModelVerifyResult result)
        {
            _results.Add(result);
        }

        public int Count
        {
            get
            {
                return _results.Count;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _results.GetEnumerator();
        }

        /// <summary>
        /// Get a result item.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ModelVerifyResult GetItem(int index)
        {
            // An index outside 0 to Count-1 makes the list throw ArgumentOutOfRangeException.
            return _results[index];
        }

        List<ModelVerifyResult> _results = new List<ModelVerifyResult>();
    }


}
