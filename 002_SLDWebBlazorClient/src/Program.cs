/*
 * Starts the WebAssembly client. It creates the host, mounts App on the "app" element, registers
 * an HttpClient based at the host's base address along with the app's services, then runs. App
 * routes URLs to page components in this assembly, wraps found pages in MainLayout, and shows a
 * fixed message in the same layout when no route matches.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using SLDWebBlazor.Client.Services;

namespace SLDWebBlazor.Client
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("app");
            // One HttpClient instance is shared, and relative request URIs resolve against the
            // address the app was served from.
            builder.Services.AddSingleton(new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });

            ConfigureServices(builder.Services);

            await builder.Build().RunAsync();
        }

        /// <summary>
        /// In Blazor WebAssembly a scoped service lives as long as the app, so every component
        /// injecting, for example, IApplicationState shares one instance and its events.
        /// </summary>
        public static void ConfigureServices(IServiceCollection services)
        {
            services.AddScoped<IRepository, Repository>();
            services.AddScoped<IRepositoryResponseService, RepositoryHttpResponseService>();
            services.AddScoped<IApplicationState, ApplicationState>();
            services.AddScoped<IJsMethods, JsMethods>();
            services.AddScoped<IUserConfig, UserConfig>();
            services.AddScoped<IServerState, ServerState>();
        }
    }

    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Router>(0);
            // Pages are found through their Route attributes in this assembly, such as Index,
            // Feature and ClearServerCache.
            builder.AddAttribute(1, "AppAssembly", typeof(Program).Assembly);
            builder.AddAttribute(2, "Found", (RenderFragment<RouteData>)(routeData => content => {
                content.OpenComponent<RouteView>(3);
                content.AddAttribute(4, "RouteData", routeData);
                // A page that declares its own layout, as Feature does with BlankLayout, overrides
                // this default.
                content.AddAttribute(5, "DefaultLayout", typeof(Shared.MainLayout));
                content.CloseComponent();
            }));
            builder.AddAttribute(6, "NotFound", (RenderFragment)(content => {
                content.OpenComponent<LayoutView>(7);
                content.AddAttribute(8, "Layout", typeof(Shared.MainLayout));
                content.AddAttribute(9, "ChildContent", (RenderFragment)(childContent => {
                    childContent.AddMarkupContent(10, "<p>Sorry, there\'s nothing at this address.</p>");
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    public class _Imports : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
