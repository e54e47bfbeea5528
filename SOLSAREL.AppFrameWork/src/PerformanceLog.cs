/*
 * Times nested code sections and writes each one to a log4net debug log, indented by nesting
 * depth. Begin pushes a running stopwatch and End pops the most recent one, so calls must pair up
 * in last-in, first-out order. An End without a matching Begin makes Stack.Pop throw
 * InvalidOperationException. While StackItems is null, both calls return at once.
 */
using System.Collections.Generic;
using System.Diagnostics;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace SOLSAREL.AppFrameWork
{
    public static class PerformanceLog
    {
        static ILog Log = LogManager.GetLogger(typeof(PerformanceLog));

        static Stack<StackItem> StackItems = null;

        private static bool Enabled
        {
            get
            {
                return StackItems != null;
            }
        }

        public static void Begin()
        {
            if (!Enabled)
            {
                return;
            }
            // Begin builds the name before the push and End builds it after the pop, so a matching
            // pair gets the same number of leading dashes. An outer section gets none, and a
            // section opened inside it gets one.
            var name = GetStackName("Begin");
            Log.Debug(name);
            var si = new StackItem
            {
                Stopwatch = new Stopwatch(),
            };
            StackItems.Push(si);
            si.Stopwatch.Start();
        }

        public static void End()
        {
            if (!Enabled)
            {
                return;
            }
            var si = StackItems.Pop();
            si.Stopwatch.Stop();
            // The text "End  " is padded to the width of "Begin" so that paired lines align.
            var name = GetStackName("End  ");
            Log.Debug(string.Format("{0} {1} [ms]", name, si.Stopwatch.ElapsedMilliseconds));
        }

        private static string GetStackName(string prefix)
        {
            // Frame 0 is this method and frame 1 is Begin or End, so frame 2 is the method whose
            // section is being timed.
            var frame = new StackFrame(2);
            var m = frame.GetMethod();
            var method = m.Name;
            var type = m.DeclaringType.FullName;
            var name = string.Format("{0} {1}.{2}", prefix, type, method);
            for (int i = 0; i < StackItems.Count; i++)
            {
                name = "-" + name;
            }
            return name;
        }

        public static void Setup(string logfilename)
        {
        }

        private static void SetupLog(string logfilename)
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            var layout = new PatternLayout();
            layout.ConversionPattern = "%date %message%newline";
            layout.ActivateOptions();
            var appender = new FileAppender();
            // MinimalLock holds the file only while each line is written. With ImmediateFlush,
            // lines reach the file as they are logged.
            appender.LockingModel = new FileAppender.MinimalLock();
            appender.AppendToFile = true;
            appender.File = logfilename;
            appender.Layout = layout;
            appender.ImmediateFlush = true;
            appender.ActivateOptions();
            // The appender is added to the root logger, so it receives output from every logger,
            // not just this class.
            hierarchy.Root.AddAppender(appender);
            hierarchy.Configured = true;
        }

        private class StackItem
        {
            public Stopwatch Stopwatch;
        }
    }
}
