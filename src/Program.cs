/*
 * Prints a version banner, then builds a command app with an Autofac container and the Startup
 * class, runs it on the given arguments and returns its exit code.
 */
using System.Reflection;
using System.Threading.Tasks;

namespace caltevia.velsatro.DataClient.CommandLine
{
    internal class Program
    {
        public static async Task<int> Main(string[] args)
        {
            WriteBanner();

            return await new CommandAppBuilder()
                .WithAutofacContainer()
                .WithStartup<Startup>()
                .Build()
                .RunAsync(args);
        }

        private static void WriteBanner()
        {
            // Only Major, Minor and Build are printed; the Revision part is left out.
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            System.Console.WriteLine();
            System.Console.WriteLine("velsatro solnoRix Version {0}.{1}.{2} (C) {3} velsatro GmbH",
                version.Major, version.Minor, version.Build, "2024");
            System.Console.WriteLine();
        }
    }
}
