/*
 * Binds the Proxy configuration section to ProxyOptions so UseSystemWebProxy can be injected as
 * options. When the key is absent, the value stays false.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace TORDALOR.DMOManagement.Operations;

public class ProxyOptions
{
    public const string SectionName = "Proxy";
    
    public bool UseSystemWebProxy { get; set; }
}

public static class ProxyOptionsExtensions
{
    public static void RegisterProxyOptions(this HostApplicationBuilder builder)
    {
        builder.Services.AddOptions<ProxyOptions>()
            .Bind(builder.Configuration.GetSection(ProxyOptions.SectionName));
    }
}
