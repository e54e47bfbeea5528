/*
 * Declares a static class with no members and imports Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace SOLSAREL.Models
{
    public static class BendToolJsonConverter
    {
    }
}
