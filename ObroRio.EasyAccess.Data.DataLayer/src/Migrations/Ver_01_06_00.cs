namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_01_06_00 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_01_06_00));

        private void ManualUp()
        {
            Sql("ALTER DATABASE CURRENT SET AUTO_CLOSE OFF;", true);
        }

        public override void Up()
        {
            ManualUp();
        }

        public override void Down()
        {
        }

        string IMigrationMetadata.Id
        {
            get { return "201612071452121_Ver_01_06_00"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
