// Stand-in for the product's tool export program OBRETIX-ToolExport.exe, which can't be had.
// It prints what it was started for and exits 0.
using System;

namespace ToolExport
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("OBRETIX-ToolExport stand-in started in '" + Environment.CurrentDirectory
                + "' with arguments: " + string.Join(" ", args));
            return 0;
        }
    }
}
