// Stand-in for the content server and the licence server, which can't be had: one small web app on 127.0.0.1.
// GET serves wwwroot (each product's manifest and asset bundles); the licence server refuses every activation
// code as invalid (errorCode 6) and never activates. The port is the setting SERVER_PORT, 8086 by default.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class ServerStandIn
{
    public static void Main()
    {
        string port = Environment.GetEnvironmentVariable("SERVER_PORT") ?? "8086";
        Create(int.Parse(port), Path.Combine(AppContext.BaseDirectory, "wwwroot")).Run();
    }

    public static WebApplication Create(int port, string webRoot)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { WebRootPath = webRoot, ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.UseStaticFiles(new StaticFileOptions { ServeUnknownFileTypes = true });
        app.MapPost("/products/activateProduct", () => Results.Text("{\"errorCode\":6}", "application/json"));
        return app;
    }
}
