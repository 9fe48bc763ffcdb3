using System;

namespace Export
{
    /// <summary>
    /// Runs one export as the shop program does: Export &lt;class&gt; &lt;table&gt; &lt;query&gt; creates
    /// DTSInterface.&lt;class&gt; and calls its DoExport(&lt;table&gt;, &lt;query&gt;).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: Export <class> <table> <query>");
                return 2;
            }
            Type type = typeof(DTSInterface.TDefStore).Assembly.GetType("DTSInterface." + args[0], true);
            type.GetMethod("DoExport").Invoke(Activator.CreateInstance(type), new object[] { args[1], args[2] });
            return 0;
        }
    }
}
