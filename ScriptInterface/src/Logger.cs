/*
 * Sends all root logger output to one file, appending to it and flushing after each event.
 * MinimalLock holds the file lock only while writing, so several processes can share one log file.
 * Each call to Setup adds another appender, so a second call writes every event twice.
 */
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace ScriptInterface
{
    public class Logger
    {
        public static void Setup(string logfilename)
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();

            PatternLayout patternLayout = new PatternLayout();
            patternLayout.ConversionPattern = "%date [%thread] %-5level %logger - %message%newline";
            patternLayout.ActivateOptions();

            FileAppender roller = new FileAppender();
            roller.LockingModel = new FileAppender.MinimalLock();
            roller.AppendToFile = true;
            roller.File = logfilename;
            roller.Layout = patternLayout;
            roller.ImmediateFlush = true;
            roller.ActivateOptions();
            hierarchy.Root.AddAppender(roller);

            hierarchy.Configured = true;
        }
    }
}
