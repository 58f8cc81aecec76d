/*
 * Base of all the game tests: it gives each test a fresh captured console, a temporary data
 * directory, a reset engine with cleared static game state, and a Host that runs the program from
 * text commands. One local HTTP server is started per process and reached through http_proxy.
 * Parallel runs are turned off because the console, the environment variable and the statics are
 * shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using PritaDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program as a person would: the example's scenes on the engine stand-in, from
/// MainMenu, with the server stand-in behind the proxy setting and a fresh persistentDataPath.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Runs once when the class is first used, and every test shares the result.
    /// </summary>
    static readonly string ServerProxy = StartServer();
    /// <summary>
    /// Kept so Dispose can restore the real console.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "ar-test-" + Guid.NewGuid().ToString("N"));
    protected readonly Host host;

    protected GameTest()
    {
        // Sends the program's HTTP requests to the local server.
        Environment.SetEnvironmentVariable("http_proxy", ServerProxy);
        // Synchronized serializes writes to the capture, which matters if the program writes from
        // more than one thread.
        Console.SetOut(TextWriter.Synchronized(output));
        // These statics outlive a test, so each one is cleared before the host starts.
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Globe.assetBundleLoading = false;
        SetStatic(typeof(Globe), "jimuAssetBundle", null);
        SetStatic(typeof(Globe), "cheshenAssetBundle", null);
        SetStatic(typeof(CarShowThroughCard), "isShowingRobot", false);
        SetStatic(typeof(CarShowThroughCard), "canClose", true);
        ActivationController.ActivationUIVisible = false;
        host = Host.Start();
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        // Deletes the whole data directory together with any files the test left behind.
        Directory.Delete(dataPath, true);
    }

    static string StartServer()
    {
        int port = FreePort();
        // Blocks until the server listens; it serves the wwwroot folder next to the test binaries.
        ServerStandIn.Create(port, Path.Combine(AppContext.BaseDirectory, "wwwroot")).StartAsync().Wait();
        return "http://127.0.0.1:" + port;
    }

    /// <summary>A local port nothing listens on.</summary>
    protected static int FreePort()
    {
        // Binding to port 0 lets the OS choose a port, which is read and then released.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        // A wrong name makes GetField return null, and SetValue then throws
        // NullReferenceException.
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    protected static object Call(object target, string method, params object[] args)
    {
        // Looks only at instance methods; a wrong name throws, and so do overloads that share the
        // name.
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    /// <summary>What the program printed so far.</summary>
    protected string Output { get { return output.ToString(); } }

    protected void Frames(int n) { host.Frames(n); }

    protected void Run(params string[] commands)
    {
        foreach (var command in commands) host.Run(command);
    }

    protected static GameObject Find(string name) { return Host.Find(name); }

    protected static T Find<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

    protected static bool IsShown(string name) { return Host.Find(name) != null; }

    protected static string TextOf(string name) { return Find<Text>(name).text; }

    /// <summary>The front card of the main menu opens its product: confirm the update, download, Loading, the scene.</summary>
    protected void OpenProduct()
    {
        // The front card's name is read from the menu so that the click hits whichever product is
        // in front; 45 frames cover the download, Loading and the scene load.
        Run("click " + Find<MainMenuUIControl>("MainMenu").CardButtonOne.name, "click BtnYes", "frames 45");
    }

    protected void AssertNoExceptions()
    {
        // Fails if the captured output contains the marker [Exception].
        Assert.DoesNotContain("[Exception]", Output);
    }
}
