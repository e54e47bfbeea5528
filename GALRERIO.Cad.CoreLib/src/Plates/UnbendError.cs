/*
 * Error-level item check that carries message text supplied by the caller.
 */
using System;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public class UnbendError : ItemCheckError
    {
        /// <summary>
        /// The text is handed to the base as given, with no translation and no short label.
        /// </summary>
        private UnbendError(string err) : base(err, ErrorLevel.Error)
        {

        }
        public static UnbendError Exception(string err)
        {
            return new UnbendError(err);
        }
    }
}
