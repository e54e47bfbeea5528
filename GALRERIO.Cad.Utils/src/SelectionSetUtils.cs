/*
 * Declares SelectionSetUtils, a public class with no members here.
 */
using GALRERIO.Cad.Utils.Log;

namespace GALRERIO.Cad.Utils;

public class SelectionSetUtils
{
}
