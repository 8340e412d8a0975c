/*
 * Declares an Autofac module that is also handed an IServiceProvider through OnInitialized.
 */
using System;

namespace GalleTec.Utility.IoC.Abstractions
{
    public interface IModule : Autofac.Core.IModule
    {
        void OnInitialized(IServiceProvider serviceProvider);
    }
}
