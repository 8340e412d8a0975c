using System;
using Autofac;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using Utility.Logging;

namespace EasyAccess.Tests.Services
{
    /// <summary>
    /// The program's data and service modules, their unit of work over a context whose sets the test
    /// fills, and a logged-in user of one locking plan.
    /// </summary>
    internal static class ServicesContainer
    {
        public const int LockingPlanId = 1;

        public static SoltaTra Context()
        {
            // The model is never built: the sets are replaced by in-memory ones.
            return new SoltaTra("Data Source=localhost,1;Initial Catalog=EasyAccess;Connect Timeout=1");
        }

        public static IContainer Build(SoltaTra context, Philosophy philosophy, Action<ContainerBuilder> register = null)
        {
            var user = new Mock<ICurrentUserManager> { DefaultValue = DefaultValue.Mock };
            user.Setup(u => u.GetCurrentLockingplanId()).Returns(LockingPlanId);
            user.Setup(u => u.GetCurrentLockingPlanPhilosophy()).Returns(philosophy);
            var unitOfWork = new Mock<IUnitOfWork>();
            unitOfWork.Setup(u => u.Context).Returns(context);

            var builder = new ContainerBuilder();
            builder.RegisterModule<DataLayerModule>();
            builder.RegisterModule<ServicesModule>();
            builder.RegisterInstance(unitOfWork.Object).As<IUnitOfWork>();
            builder.RegisterInstance(user.Object).As<ICurrentUserManager>();
            builder.RegisterInstance(new NullLogger()).As<ILogger>();
            register?.Invoke(builder);
            return builder.Build();
        }
    }
}
