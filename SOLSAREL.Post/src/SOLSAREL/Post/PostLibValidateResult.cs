/*
 * Results a post-processor validation can report: ready, none selected, or unusable.
 */
namespace SOLSAREL.Post
{
    public enum PostLibValidateResult
    {
        AllOK,
        NoActiveScript,
        ActiveScriptInvalid,
    }
}
