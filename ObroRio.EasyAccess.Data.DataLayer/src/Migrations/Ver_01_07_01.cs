namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_01_07_01 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_01_07_01));
        
        string IMigrationMetadata.Id
        {
            get { return "201703061049227_Ver_01_07_01"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            AlterColumn("SeaNet.UiuDevice", "SoftwareVersion", c => c.String(maxLength: 32));
            AlterColumn("Devices.ElmDevice", "RoomName", c => c.String(maxLength: 64));
            AlterColumn("Devices.ElmDevice", "DoorNumber", c => c.String(maxLength: 64));
            AlterColumn("SeaNet.VntDevice", "SoftwareVersion", c => c.String(maxLength: 32));
            AlterColumn("Components.EntryPoint", "RoomName", c => c.String(maxLength: 64));
            AlterColumn("Components.EntryPoint", "DoorNumber", c => c.String(maxLength: 64));
            ManualUp();
        }
        
        public override void Down()
        {
            AlterColumn("Components.EntryPoint", "DoorNumber", c => c.String(maxLength: 10));
            AlterColumn("Components.EntryPoint", "RoomName", c => c.String(maxLength: 25));
            AlterColumn("SeaNet.VntDevice", "SoftwareVersion", c => c.String(maxLength: 8));
            AlterColumn("Devices.ElmDevice", "DoorNumber", c => c.String(maxLength: 10));
            AlterColumn("Devices.ElmDevice", "RoomName", c => c.String(maxLength: 25));
            AlterColumn("SeaNet.UiuDevice", "SoftwareVersion", c => c.String(maxLength: 8));
            ManualDown();
        }

        private void ManualUp()
        {
            Sql(@"UPDATE [Reports].[ReportDefinition] SET [LayoutXml] = REPLACE([LayoutXml], '1750.00012,248.708466', '1750.00012,320')");
            Sql(@"UPDATE [Reports].[ReportDefinition] SET [LayoutXml] = REPLACE([LayoutXml], 'HeightF=""254""', 'HeightF=""320""')");
        }

        private void ManualDown()
        {
            
        }
    }
}
