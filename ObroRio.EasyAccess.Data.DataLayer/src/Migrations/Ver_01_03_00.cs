/*
 * Data-only migration that sets CanSeeTransactions and CanSeeLogs on every Security.SeaUser row
 * with RoleId 5. Down does nothing, so the flags stay set after a rollback.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class Ver_01_03_00 : DbMigration
    {
        public override void Up()
        {
            ManualUp();
        }

        public override void Down()
        {
            ManualDown();
        }

        private void ManualUp()
        {
            // Admins sollen immer den Transaktions-Button sehen
            Sql(@"UPDATE Security.SeaUser SET [CanSeeTransactions] = 1, [CanSeeLogs] = 1 WHERE [RoleId] = 5");
        }

        private void ManualDown()
        {
        }
    }
}
