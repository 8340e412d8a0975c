namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_01_08_01 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_01_08_01));
        
        string IMigrationMetadata.Id
        {
            get { return "201706260745272_Ver_01_08_01"; }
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
            AddColumn("Media.Medium", "ValidationExpiry", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("Media.Medium", "ValidationExpiry");
        }
    }
}
