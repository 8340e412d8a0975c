/*
 * Picks the formatter that matches the current user's locking plan philosophy and resolves it from
 * the Autofac lifetime scope. FormattersModule registers each formatter per lifetime scope, so
 * repeated calls within one scope return the same formatter instance.
 */
using System;
using Autofac;
using ObroRio.EasyAccess.Common.Services.Security;

namespace ObroRio.EasyAccess.Data.Formatters
{
    public class FormattersManager : IFormattersManager
    {
        readonly ILifetimeScope scope;
        readonly ICurrentUserManager userManager;

        public FormattersManager(ILifetimeScope scope, ICurrentUserManager userManager) {
            this.scope = scope;
            this.userManager = userManager;
        }

        public IFormatter GetFormatter() {
            switch(userManager.GetCurrentLockingPlanPhilosophy()) {
                case Common.Core.Philosophy.Philosophy.FocusPro: return scope.Resolve<FocusProFormatter>();
                case Common.Core.Philosophy.Philosophy.Focus: return scope.Resolve<FocusFormatter>();
                case Common.Core.Philosophy.Philosophy.Standard: return scope.Resolve<StandardFormatter>();
                // Any philosophy other than FocusPro, Focus and Standard throws, so a new enum
                // value needs its own case here and its own registration.
                default: throw new ArgumentException("unknown philosophy");
            }
        }
    }
}
