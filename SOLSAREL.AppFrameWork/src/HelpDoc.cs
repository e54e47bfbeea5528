/*
 * Opens the help page for an id through Process.Start and swallows any error, so a failed launch
 * does nothing.
 */
namespace SOLSAREL.AppFrameWork
{
    public static class HelpDoc
    {
        static string BASE_URL = "http://help.example:8081/{0}/";

        public static void ShowHelp(string id)
        {
            try
            {
                System.Diagnostics.Process.Start(string.Format(BASE_URL,id));
            }
            catch { }
        }
    }
}
