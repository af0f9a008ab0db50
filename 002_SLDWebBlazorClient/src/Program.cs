using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using SLDWebBlazor.Client.Services;

namespace SLDWebBlazor.Client
{
    /// <summary>
    /// Entry point for the WebAssembly client: builds the host, registers services, then runs until
    /// the tab closes.
    /// </summary>
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            // The root App component is mounted onto the page element matched by the "app"
            // selector.
            builder.RootComponents.Add<App>("app");
            // One HttpClient for the whole app, rooted at the host's base address so relative
            // request URIs resolve against the site that served the app.
            builder.Services.AddSingleton(new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });

            ConfigureServices(builder.Services);

            await builder.Build().RunAsync();
        }

        /// <summary>
        /// In Blazor WebAssembly a scoped service lives as long as the browser tab, so every
        /// component injecting IApplicationState or IUserConfig shares one instance and sees the
        /// same state.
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

    /// <summary>
    /// Routes URLs to page components in this assembly, with MainLayout as the default layout and a
    /// short message for unmatched addresses.
    /// </summary>
    public class App : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Routing.Router>(0);
            __builder.AddAttribute(1, "AppAssembly", (object) Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Reflection.Assembly>(typeof (global::SLDWebBlazor.Client.Program).Assembly));
            __builder.AddAttribute(2, "Found", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.RouteData>) ((routeData) => (__builder2) => {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.RouteView>(3);
                __builder2.AddAttribute(4, "RouteData", (object) Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.RouteData>(routeData));
                __builder2.AddAttribute(5, "DefaultLayout", (object) Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Type>(typeof (global::SLDWebBlazor.Client.Shared.MainLayout)));
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(6, "NotFound", (Microsoft.AspNetCore.Components.RenderFragment) ((__builder2) => {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.LayoutView>(7);
                __builder2.AddAttribute(8, "Layout", (object) Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Type>(typeof (global::SLDWebBlazor.Client.Shared.MainLayout)));
                __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment) ((__builder3) => {
                    __builder3.AddMarkupContent(10, "<p>Sorry, there\'s nothing at this address.</p>");
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }

    public class _Imports : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
    }
}
