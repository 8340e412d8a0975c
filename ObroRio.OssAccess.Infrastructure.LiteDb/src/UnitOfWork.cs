/*
 * Groups work on the shared LiteDbContext into transactions and hands out repositories from the
 * service provider. Begin, commit and rollback pass straight to the context.
 */
using Microsoft.Extensions.DependencyInjection;
using ObroRio.OssAccess.Domain.Core;
using System;

namespace ObroRio.OssAccess.Infrastructure.LiteDb
{
    public class UnitOfWork : IUnitOfWork
    {
        private readonly IServiceProvider serviceProvider;

        public UnitOfWork(ILiteDbContext liteDbContext, IServiceProvider serviceProvider)
        {
            DbContext = liteDbContext;
            this.serviceProvider = serviceProvider;
        }

        public ILiteDbContext DbContext { get; private set; }

        public void BeginTransaction()
        {
            DbContext.BeginTransaction();
        }

        public void CommitTransaction()
        {
            DbContext.CommitTransaction();
        }

        public void RollbackTransaction()
        {
            DbContext.RollbackTransaction();
        }

        public void DoWithTransaction(Action operation)
        {
            // Any exception from begin, the operation or commit triggers a rollback and is
            // rethrown with its original stack.
            try
            {
                BeginTransaction();
                operation();
                CommitTransaction();
            }
            catch
            {
                RollbackTransaction();
                throw;
            }
        }

        public void Dispose()
        {
            DbContext.Dispose();
        }

        public TRepository Repository<TRepository>() where TRepository : IRepositoryBase
        {
            // GetService returns default, null for interfaces, when the repository type is not
            // registered.
            return serviceProvider.GetService<TRepository>();
        }
    }
}
