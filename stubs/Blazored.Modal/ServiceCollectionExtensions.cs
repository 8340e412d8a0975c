// Stand-in for Blazored.Modal, which no registry here serves: only the members the project calls.
using Blazored.Modal.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.Modal
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>One modal service per scope (per circuit in Blazor Server).</summary>
        public static IServiceCollection AddBlazoredModal(this IServiceCollection services)
        {
            services.AddScoped<ModalService>();
            services.AddScoped<IModalService>(provider => provider.GetRequiredService<ModalService>());
            return services;
        }
    }
}
