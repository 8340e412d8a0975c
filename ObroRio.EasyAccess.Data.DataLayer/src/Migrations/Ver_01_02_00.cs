/*
 * Replaces the two AutoUpdateDate columns of Media.Medium with a nullable boolean ValidationActive
 * column. Down removes ValidationActive and re-adds the old columns empty, because their values
 * were dropped rather than copied.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Ver_01_02_00 : DbMigration
    {
        public override void Up()
        {
            AddColumn("Media.Medium", "ValidationActive", c => c.Boolean());
            DropColumn("Media.Medium", "AutoUpdateDate_Date");
            DropColumn("Media.Medium", "AutoUpdateDate_IsActive");
            ManualUp();
        }

        public override void Down()
        {
            ManualDown();
            AddColumn("Media.Medium", "AutoUpdateDate_IsActive", c => c.Boolean());
            AddColumn("Media.Medium", "AutoUpdateDate_Date", c => c.DateTime());
            DropColumn("Media.Medium", "ValidationActive");
        }

        private void ManualUp()
        {
            // The column is added as nullable, so existing rows start as NULL; this UPDATE gives
            // every row an explicit false. It only works because Up calls it after AddColumn.
            Sql(@"UPDATE MEDIA.MEDIUM SET ValidationActive=0");
        }

        private void ManualDown()
        {
        }
    }
}
