using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

// Starts the SQL Server stand-in with the schema and the test data, then the built service under
// mono, and posts SOAP envelopes to the service.
public sealed class ServiceFixture : IDisposable
{
    public static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    public static readonly XNamespace Service = "http://www.promostandards.org/WSDL/ProductDataService/1.0.0/";
    public static readonly XNamespace Shared = "http://www.promostandards.org/WSDL/ProductDataService/1.0.0/SharedObjects/";

    readonly List<Process> processes = new List<Process>();
    readonly HttpClient http = new HttpClient();

    public ServiceFixture()
    {
        // BaseDirectory is like bin/Debug/net10.0 under the test project, so its parent's name is
        // the build configuration used to find the other builds. The loop then climbs to the
        // folder holding the solution file and fails with an exception if no folder holds it.
        var root = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        string configuration = root.Parent.Name;
        while (!File.Exists(Path.Combine(root.FullName, "CustomerProductDataService.slnx")))
            root = root.Parent;
        string sql = Path.Combine(root.FullName, "stubs", "SqlServer", "bin", configuration, "net10.0", "SqlServer.dll");
        // Started and awaited first, so the database is already listening when the service starts.
        Start("dotnet", $"\"{sql}\" 14330 \"{Path.Combine(root.FullName, "src", "Brivodor_Prod.sql")}\" \"{Path.Combine(root.FullName, "tests", "TestData.sql")}\"", 14330);
        Start("mono", Path.Combine(root.FullName, "src", "bin", configuration, "net48", "CustomerProductDataService.exe"), 8080);
    }

    void Start(string program, string arguments, int port)
    {
        var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false });
        processes.Add(process);
        // Polls every 250 ms for up to 60 s. A process that exits early fails at once with its
        // exit code instead of waiting out the timeout.
        for (var watch = Stopwatch.StartNew(); watch.Elapsed < TimeSpan.FromSeconds(60); Thread.Sleep(250))
        {
            if (process.HasExited)
                throw new InvalidOperationException(program + " " + arguments + " exited with " + process.ExitCode);
            try { new TcpClient("127.0.0.1", port).Dispose(); return; }
            catch (SocketException) { }
        }
        throw new TimeoutException(arguments + " did not accept connections on port " + port);
    }

    // Posts one request; members with a null value are left out. Returns the response element.
    public XElement Call(string operation, params (string name, string value)[] members)
    {
        // For example, "getProduct" becomes "GetProductRequest", the wrapper name the contract
        // declares.
        string request = char.ToUpper(operation[0]) + operation.Substring(1) + "Request";
        var envelope = new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Service + request,
            members.Where(m => m.value != null).Select(m => new XElement(Shared + m.name, m.value)))));
        var content = new StringContent(envelope.ToString(), Encoding.UTF8, "text/xml");
        // The quoted SOAPAction must equal the contract's Action, which is the bare operation
        // name.
        content.Headers.Add("SOAPAction", "\"" + operation + "\"");
        var reply = http.PostAsync("http://localhost:8080/CustomerProductDataService.svc", content).Result;
        // Blocks on the reply. Single fails unless the Body holds exactly one element.
        return XDocument.Parse(reply.Content.ReadAsStringAsync().Result).Root.Element(Soap + "Body").Elements().Single();
    }

    // The code of the response's ErrorMessage, or null when it has none.
    public string Code(string operation, params (string name, string value)[] members)
    {
        return (string)Call(operation, members).Element(Shared + "ErrorMessage")?.Element(Shared + "code");
    }

    public void Dispose()
    {
        foreach (var process in processes)
            process.Kill(true);
    }
}

/// <summary>
/// Every test class marked Collection("service") shares one ServiceFixture, so the processes start
/// only once, and xunit runs that collection's tests one at a time.
/// </summary>
[CollectionDefinition("service")]
public class ServiceCollection : ICollectionFixture<ServiceFixture> { }
