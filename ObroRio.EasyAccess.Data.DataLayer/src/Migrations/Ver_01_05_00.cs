namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Ver_01_05_00 : DbMigration
    {
        public override void Up()
        {
            DropColumn("Components.ElectronicComponent", "HasAllowAccessOnErrorFunction");
        }
        
        public override void Down()
        {
            // Re-added as non-nullable with default false, so every row gets false; earlier values
            // are lost.
            AddColumn("Components.ElectronicComponent", "HasAllowAccessOnErrorFunction", c => c.Boolean(nullable: false, defaultValue: false));
        }
    }
}
