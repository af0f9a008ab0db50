#nullable enable
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Support.UI;

namespace SLDWebBlazor.Tests.Browser;

/// <summary>
/// The stub server run from its build output as a child process on a free loopback port, and one
/// headless Chromium (Debian's chromium and chromedriver) that reaches nothing but 127.0.0.1.
/// </summary>
public sealed class BrowserFixture : IDisposable
{
    /// <summary>A ceiling for every wait on a slow shared machine; each ends once its condition holds.</summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(2);

    private readonly Process? _server;
    private readonly List<string> _serverOutput = new();
    private readonly string _profile = Directory.CreateTempSubdirectory("sld-browser-").FullName;
    private readonly ChromeDriver? _driver;

    public string BaseUrl { get; }

    public ChromeDriver Driver => _driver!;

    public BrowserFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        BaseUrl = $"http://127.0.0.1:{port}/SheetViewer/";
        try
        {
            _server = StartServer($"http://127.0.0.1:{port}");
            WaitForServer(_server);
            _driver = StartBrowser();
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    /// <summary>
    /// The server built beside this test assembly: same configuration and framework, under the
    /// repository root (the folder holding the solution).
    /// </summary>
    private Process StartServer(string url)
    {
        var output = Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);
        var configuration = typeof(BrowserFixture).Assembly.GetCustomAttribute<AssemblyConfigurationAttribute>()!.Configuration;
        var root = new DirectoryInfo(output);
        while (root != null && !File.Exists(Path.Combine(root.FullName, "SLDWebBlazor.sln")))
            root = root.Parent;
        var folder = Path.Combine(root?.FullName ?? throw new DirectoryNotFoundException("SLDWebBlazor.sln above " + output),
            "stubs", "SLDWebBlazor.Server", "bin", configuration, Path.GetFileName(output));
        var dll = Path.Combine(folder, "SLDWebBlazor.Server.dll");
        if (!File.Exists(dll))
            throw new FileNotFoundException("The stub server is not built", dll);

        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            WorkingDirectory = folder,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.ArgumentList.Add(dll);
        start.ArgumentList.Add("--urls");
        start.ArgumentList.Add(url);
        var server = Process.Start(start)!;
        // Drained so a full pipe never blocks the server; kept for the message when it fails.
        DataReceivedEventHandler keep = (_, e) => { lock (_serverOutput) if (e.Data != null) _serverOutput.Add(e.Data); };
        server.OutputDataReceived += keep;
        server.ErrorDataReceived += keep;
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        return server;
    }

    private void WaitForServer(Process server)
    {
        using var http = new HttpClient();
        var deadline = DateTime.UtcNow + Timeout;
        while (true)
        {
            if (server.HasExited || DateTime.UtcNow > deadline)
            {
                lock (_serverOutput)
                    throw new InvalidOperationException($"The stub server did not answer {BaseUrl}:\n" + string.Join("\n", _serverOutput));
            }
            try
            {
                if (http.GetAsync(BaseUrl).Result.StatusCode == HttpStatusCode.OK)
                    return;
            }
            catch (AggregateException)
            {
            }
            Thread.Sleep(200);
        }
    }

    private ChromeDriver StartBrowser()
    {
        // Both paths are given, so Selenium never looks for (or downloads) a driver itself.
        var chromium = Which("chromium") ?? Which("chromium-browser");
        var chromedriver = Which("chromedriver");
        if (chromium == null || chromedriver == null)
            throw new InvalidOperationException("The browser tests need Chromium and chromedriver on the PATH (Debian: apt-get install chromium chromium-driver).");
        var service = ChromeDriverService.CreateDefaultService(Path.GetDirectoryName(chromedriver), Path.GetFileName(chromedriver));
        service.SuppressInitialDiagnosticInformation = true;
        service.HideCommandPromptWindow = true;
        var options = new ChromeOptions { BinaryLocation = chromium };
        options.AddArguments("--headless=new", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run",
            "--disable-background-networking", "--disable-component-update", "--disable-sync", "--disable-dev-shm-usage",
            "--user-data-dir=" + _profile, "--host-resolver-rules=MAP * ~NOTFOUND, EXCLUDE 127.0.0.1", "--window-size=1600,1000");
        // Downloads land in the profile, which Dispose deletes.
        options.AddUserProfilePreference("download.default_directory", _profile);
        return new ChromeDriver(service, options, Timeout);
    }

    private static string? Which(string name) =>
        (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)
            .Select(dir => Path.Combine(dir, name)).FirstOrDefault(File.Exists);

    /// <summary>Opens a page of the client with empty local storage, as on a first visit.</summary>
    public void Open(string path)
    {
        // Cleared from a file of the same origin that does not run the app, so nothing saves again.
        Driver.Navigate().GoToUrl(BaseUrl + "css/site.css");
        Driver.ExecuteScript("localStorage.clear();");
        Driver.Navigate().GoToUrl(BaseUrl + path);
    }

    public T Until<T>(Func<IWebDriver, T> condition, string what)
    {
        var wait = new WebDriverWait(Driver, Timeout) { Message = what };
        wait.IgnoreExceptionTypes(typeof(NoSuchElementException), typeof(StaleElementReferenceException),
            typeof(ElementNotInteractableException), typeof(ElementClickInterceptedException));
        return wait.Until(condition);
    }

    private static IWebElement? Find(IWebDriver driver, string css, string? text) =>
        driver.FindElements(By.CssSelector(css)).FirstOrDefault(e => e.Displayed && (text == null || e.Text.Trim() == text));

    /// <summary>Waits for a shown element of the selector (with exactly that text).</summary>
    public IWebElement Shown(string css, string? text = null) => Until(d => Find(d, css, text), $"{css} \"{text}\" shown")!;

    public void Click(string css, string? text = null) => Until(d =>
    {
        var element = Find(d, css, text);
        element?.Click();
        return element != null;
    }, $"{css} \"{text}\" clicked");

    /// <summary>Waits until some elements match the selector and none of them shows.</summary>
    public void Hidden(string css) => Until(d =>
    {
        var elements = d.FindElements(By.CssSelector(css));
        return elements.Count > 0 && elements.All(e => !e.Displayed);
    }, css + " hidden");

    public void Type(string css, string text)
    {
        var input = Shown(css);
        input.Clear();
        // Tab leaves the box, which raises the change event that @bind listens to.
        input.SendKeys(text + Keys.Tab);
    }

    public void UrlEndsWith(string path) => Until(d => d.Url.EndsWith(path), "address " + path);

    public void Dispose()
    {
        _driver?.Quit();
        if (_server is { HasExited: false })
        {
            _server.Kill(true);
            _server.WaitForExit();
        }
        _server?.Dispose();
        try
        {
            Directory.Delete(_profile, true);
        }
        catch (IOException)
        {
        }
    }
}
