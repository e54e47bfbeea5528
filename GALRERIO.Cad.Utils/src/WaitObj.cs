/*
 * Waiting runner fixed to object parameter and object result; its constructor is protected.
 */
using System.Windows.Forms;

namespace GALRERIO.Cad.Utils
{
    public class WaitObj : Wait_Return_1Param<object, object>
    {


        protected WaitObj(Run action, MethodInvoker callback)
            : base(action, callback)
        {
        }

    }

}
