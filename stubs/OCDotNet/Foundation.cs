// Stand-in for the BELTETRA.OCDotNet CAD kernel wrapper: the Foundation namespace, whose
// OCCExtensions the parts import with "using static".
namespace BELTETRA.OCDotNet.Foundation
{
    public static partial class OCCExtensions { }
}
