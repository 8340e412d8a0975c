using System;
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using Xunit;

namespace EasyAccess.Tests.DataAccess
{
    public class ContextLicenceTests
    {
        [Fact]
        public void Context_RefusesToBuildItsModel_WhileTheBulkLicenceIsInvalid()
        {
            // Building the model runs OnModelCreating before any connection is opened.
            using (var context = new SoltaTra("Data Source=localhost,1;Initial Catalog=EasyAccess;Connect Timeout=1"))
            {
                var error = Record.Exception(() => ((IObjectContextAdapter)context).ObjectContext);

                Assert.NotNull(error);
                // An exact message match tells this refusal apart from a connection error, which
                // would carry a different message and fail the test.
                Assert.Equal("Invalid ZZZ Projects License!", error.Message);
            }
        }
    }
}
