/*
 * Starts a Python static HTTP server over the stubs/server folder on a free loopback port and
 * waits until it answers, so that tests can point the built CLI at EndpointUrl. Run starts that
 * CLI as a separate dotnet process and returns its exit code together with everything it printed.
 * CliCollection makes xUnit share one fixture, and therefore one server, across every test class
 * marked [Collection("cli")]. Dispose kills the server once the last of those tests is done.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace caltevia.velsatro.DataClient.CommandLine.Tests;

/// <summary>
/// Serves stubs/server on a free loopback port and runs the built CLI as a user would. Every run
/// gets its own local application data (XDG_DATA_HOME) under Temp.
/// </summary>
public sealed class CliFixture : IDisposable
{
    private readonly Process _server;

    public string EndpointUrl { get; }

    public CliFixture()
    {
        // Binding to port 0 makes the OS choose a free port. The port number is read, and the
        // listener is then stopped so that python3 can bind that port itself.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var serverDirectory = AppContext.BaseDirectory;
        // This walks up from the test output folder to the first ancestor that holds stubs/server.
        // Above the filesystem root, GetDirectoryName returns null, and Path.Combine then throws
        // ArgumentNullException.
        while (!Directory.Exists(Path.Combine(serverDirectory, "stubs", "server")))
        {
            serverDirectory = Path.GetDirectoryName(serverDirectory);
        }

        _server = Process.Start(new ProcessStartInfo("python3",
            $"-m http.server {port} --bind 127.0.0.1 --directory {Path.Combine(serverDirectory, "stubs", "server")}")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true
        });
        EndpointUrl = $"http://127.0.0.1:{port}/api";

        using var client = new HttpClient();
        // This polls until the server serves settings.json. While nothing is listening yet, Wait
        // throws AggregateException. The filter catches it for i = 0 to 99, sleeping 100 ms each
        // time, which allows about 10 s. At i = 100 the exception escapes and the fixture fails to
        // build.
        for (var i = 0; ; i++)
        {
            try
            {
                client.GetStringAsync(EndpointUrl + "/settings.json").Wait();
                return;
            }
            catch (AggregateException) when (i < 100)
            {
                Thread.Sleep(100);
            }
        }
    }

    public (int ExitCode, string Output) Run(string temp, params string[] args)
    {
        var startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "caltevia.velsatro.DataClient.CommandLine.dll"));
        foreach (var arg in args)
        {
            startInfo.ArgumentList.Add(arg);
        }

        // Local data is keyed only by the temp argument. Two runs that pass the same temp
        // therefore share stored state, and GetSettingsReadsTheServerAndWhatTheLastSyncStored
        // relies on this.
        startInfo.Environment["XDG_DATA_HOME"] = Path.Combine(temp, "localappdata");
        using var process = Process.Start(startInfo);
        // Stderr is drained asynchronously while stdout is read to its end, so that a full pipe
        // cannot block the child process. The result is all of stdout followed by all of stderr,
        // not interleaved.
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output + error.Result);
    }

    public void Dispose()
    {
        _server.Kill();
        _server.Dispose();
    }
}

/// <summary>
/// xUnit builds one CliFixture for the "cli" collection and disposes it after the collection's last
/// test. Tests in one collection do not run in parallel with each other.
/// </summary>
[CollectionDefinition("cli")]
public class CliCollection : ICollectionFixture<CliFixture>
{
}
